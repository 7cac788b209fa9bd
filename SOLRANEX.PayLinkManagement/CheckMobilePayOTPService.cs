using System.Collections.Generic;
using Common.Constants;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.CubeManagement.PWMS;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Ends, with the OTP that the customer was sent, a wallet payment that SendMobilePayOTP started, as the Cube service's
    /// ConfirmOTPTransfer does for a terminal; the wallet system refuses a wrong OTP. The secure hash also covers the transaction
    /// </summary>
    public class CheckMobilePayOTPService : PayLinkOperationBase<CheckMobilePayOTPReq, CheckMobilePayOTPRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(CheckMobilePayOTPReq requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.TransactionId, requestParameter.TxnId.ToString() } };
        }

        protected override void CheckRequiredFields(CheckMobilePayOTPReq requestParameter)
        {
            if (requestParameter.TxnId <= 0)
                errors.Add(MwServerConstants.TransactionId);
            if (string.IsNullOrWhiteSpace(requestParameter.OTP))
                errors.Add("OTP");
        }

        protected override void ExecuteInternal(CheckMobilePayOTPReq requestParameter, CheckMobilePayOTPRes responseParameter)
        {
            responseParameter.ExternalTxnId = ConfirmOTPTransfer.Confirm(requestParameter.TxnId, requestParameter.OTP, CubePwmsChannelId, CubePwmsSecretKey, RequestLanguage).ExternalTxnId;
            responseParameter.Success = true;
        }
    }
}
