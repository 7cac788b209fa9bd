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
            var transfer = new StartOTPTransferExReq
            {
                MID = merchantChannel.MerchantIdForSupportServices.ToString("0"),
                TID = requestTerminal.TerminalId.ToString("0"),
                CustomerMobile = requestParameter.CustomerMobile,
                Amount = AmountConverter.ConvertFromPiaster(requestParameter.AmountTrxn, CurrencyManagement.GetDecimalFraction(null)),
                ChannelId = CubePwmsChannelId
            };
            transfer.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { SecureHashKeys.Amount.ToString(), transfer.Amount.ToString("N2") },
                { SecureHashKeys.MID.ToString(), transfer.MID },
                { SecureHashKeys.CI.ToString(), transfer.ChannelId.ToString() }
            }), CubePwmsSecretKey);
            var started = PWMSCommunicator.Instance.SendRequest<StartOTPTransferExRes>(transfer, PWMSCommunicatorActions.StartOTPTransfer, RequestLanguage);
            if (started == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            }
            if (!started.Success)
            {
                throw new SOLRANEXBusinessException(started.Message);
            }
            responseParameter.TxnId = started.TxnId;
            responseParameter.Success = true;
        }
    }
}
