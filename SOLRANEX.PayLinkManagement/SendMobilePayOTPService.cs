using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.CubeManagement.PWMS;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Starts, at the wallet system, a payment from a customer's wallet (its mobile) to the request merchant's wallet, as the Cube
    /// service's StartOTPTransfer does for a terminal: the wallet system sends the customer an OTP, which CheckMobilePayOTP
    /// takes. The secure hash also covers the amount and the mobile
    /// </summary>
    public class SendMobilePayOTPService : PayLinkOperationBase<SendMobilePayOTPReq, SendMobilePayOTPRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(SendMobilePayOTPReq requestParameter)
        {
            return new Dictionary<string, string>
            {
                { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn.ToString() }, { nameof(requestParameter.CustomerMobile), requestParameter.CustomerMobile }
            };
        }

        protected override void CheckRequiredFields(SendMobilePayOTPReq requestParameter)
        {
            if (requestParameter.AmountTrxn <= 0)
                errors.Add(MwServerConstants.AmountTrxn);
            if (string.IsNullOrWhiteSpace(requestParameter.CustomerMobile))
                errors.Add(MwServerConstants.MobileNumber);
        }

        protected override void ExecuteInternal(SendMobilePayOTPReq requestParameter, SendMobilePayOTPRes responseParameter)
        {
            if (!merchantChannel.WalletAccountId.HasValue)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotWallet);
            }
            responseParameter.TxnId = StartOTPTransfer.Start(merchantChannel, requestTerminal, requestParameter.CustomerMobile, requestParameter.AmountTrxn, CubePwmsChannelId, CubePwmsSecretKey, RequestLanguage).TxnId;
            responseParameter.Success = true;
        }
    }
}
