using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages.PWMS;
using Framework.Core;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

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
            var confirmation = new ConfirmOTPTransferExReq { TxnId = requestParameter.TxnId, OTP = requestParameter.OTP, ChannelId = CubePwmsChannelId };
            confirmation.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { SecureHashKeys.TxnId.ToString(), confirmation.TxnId.ToString() },
                { SecureHashKeys.ChannelId.ToString(), confirmation.ChannelId.ToString() }
            }), CubePwmsSecretKey);
            var confirmed = PWMSCommunicator.Instance.SendRequest<ConfirmOTPTransferExRes>(confirmation, PWMSCommunicatorActions.ConfirmOTPTransfer, RequestLanguage);
            if (confirmed == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            if (!confirmed.Success)
            {
                throw new SOLRANEXBusinessException(confirmed.Message);
            }
            responseParameter.ExternalTxnId = confirmed.ExternalTxnId;
            responseParameter.Success = true;
        }
    }
}
