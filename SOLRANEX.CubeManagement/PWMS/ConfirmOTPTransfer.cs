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

            var confirmation = new ConfirmOTPTransferExReq { TxnId = requestParameter.TxnId, OTP = requestParameter.OTP, ChannelId = CubePwmsChannelId };
            confirmation.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { SecureHashKeys.TxnId.ToString(), confirmation.TxnId.ToString() },
                { SecureHashKeys.ChannelId.ToString(), confirmation.ChannelId.ToString() }
            }), CubePwmsSecretKey);

            var confirmed = PWMSCommunicator.Instance.SendRequest<ConfirmOTPTransferExRes>(confirmation, PWMSCommunicatorActions.ConfirmOTPTransfer, RequestLanguage);
            if (confirmed == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (!confirmed.Success)
                throw new SOLRANEXBusinessException(confirmed.Message);
            responseParameter.ExternalTxnId = confirmed.ExternalTxnId;
        }
    }
}
