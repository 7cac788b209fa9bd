using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PWMS;
using Common.Message.IntegrationMessages.PWMS;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.CubeManagement.PWMS
{
    public class ConfirmOTPTransfer : ConfirmOTPTransfer<ConfirmOTPTransferReq, ConfirmOTPTransferRes>
    {
        /// <summary>
        /// Ends at the wallet system, with the customer's OTP, the wallet transfer that StartOTPTransfer began
        /// </summary>
        public static ConfirmOTPTransferExRes Confirm(long txnId, string otp, int channelId, string secretKey, CUBELang language)
        {
            var confirmation = new ConfirmOTPTransferExReq { TxnId = txnId, OTP = otp, ChannelId = channelId };
            confirmation.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { SecureHashKeys.TxnId.ToString(), confirmation.TxnId.ToString() },
                { SecureHashKeys.ChannelId.ToString(), confirmation.ChannelId.ToString() }
            }), secretKey);

            var confirmed = PWMSCommunicator.Instance.SendRequest<ConfirmOTPTransferExRes>(confirmation, PWMSCommunicatorActions.ConfirmOTPTransfer, language);
            if (confirmed == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (!confirmed.Success)
                throw new SOLRANEXBusinessException(confirmed.Message);
            return confirmed;
        }
    }

    /// <summary>
    /// Ends a wallet transfer that StartOTPTransfer began, with the OTP that the customer was sent: the wallet system
    /// checks it and does the transfer (signed as a transaction status inquiry: the transaction and the channel). The
    /// secure hash also covers the wallet transaction
    /// </summary>
    public class ConfirmOTPTransfer<T, R> : CubeTerminalOperationBase<T, R>
        where T : ConfirmOTPTransferReq, new()
        where R : ConfirmOTPTransferRes, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.TransactionId, requestParameter.TxnId.ToString() } };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            if (requestParameter.TxnId <= 0 || string.IsNullOrWhiteSpace(requestParameter.OTP))
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, MwServerConstants.TransactionId + ",OTP"));

            responseParameter.ExternalTxnId = ConfirmOTPTransfer.Confirm(requestParameter.TxnId, requestParameter.OTP, CubePwmsChannelId, CubePwmsSecretKey, RequestLanguage).ExternalTxnId;
        }
    }
}
