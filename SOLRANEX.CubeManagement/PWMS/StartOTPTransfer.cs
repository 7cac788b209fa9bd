using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PWMS;
using Common.Message.Framework.core;
using Common.Message.IntegrationMessages.PWMS;
using Framework.Core;
using SOLRANEX.HostsCommunicatorEngine;
using SOLRANEX.Security;
using SOLRANEX.Utilities;

namespace SOLRANEX.CubeManagement.PWMS
{
    public class StartOTPTransfer : StartOTPTransfer<StartOTPTransferReq, StartOTPTransferRes>
    {
        /// <summary>
        /// Starts at the wallet system the transfer of the amount from the customer's wallet (its mobile) to the merchant's
        /// </summary>
        public static StartOTPTransferExRes Start(FetchMerchantChannelRes channel, Terminal terminal, string customerMobile, long amountTrxn, int channelId, string secretKey, CUBELang language)
        {
            var transfer = new StartOTPTransferExReq
            {
                MID = channel.MerchantIdForSupportServices.ToString("0"),
                TID = terminal.TerminalId.ToString("0"),
                CustomerMobile = customerMobile,
                Amount = AmountConverter.ConvertFromPiaster(amountTrxn, CurrencyManagement.GetDecimalFraction(null)),
                ChannelId = channelId
            };
            transfer.SecureHash = SecureHash.GenerateSecureHash(SecureHashGenerator.ComposeData(new Dictionary<string, string>
            {
                { SecureHashKeys.Amount.ToString(), transfer.Amount.ToString("N2") },
                { SecureHashKeys.MID.ToString(), transfer.MID },
                { SecureHashKeys.CI.ToString(), transfer.ChannelId.ToString() }
            }), secretKey);

            var started = PWMSCommunicator.Instance.SendRequest<StartOTPTransferExRes>(transfer, PWMSCommunicatorActions.StartOTPTransfer, language);
            if (started == null)
                throw new SOLRANEXSystemException(MwServerConstants.ServerConnectionError);
            if (!started.Success)
                throw new SOLRANEXBusinessException(started.Message);
            return started;
        }
    }

    /// <summary>
    /// Starts at the wallet system a transfer from a customer's wallet (its mobile) to the wallet of the terminal's
    /// merchant (a wallet merchant: its WalletAccountId), which sends the customer an OTP; ConfirmOTPTransfer ends it. The
    /// request to the wallet system is signed as a merchant transfer's (amount, merchant, channel). The secure hash also
    /// covers the amount and the mobile
    /// </summary>
    public class StartOTPTransfer<T, R> : CubeTerminalOperationBase<T, R>
        where T : StartOTPTransferReq, new()
        where R : StartOTPTransferRes, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string>
            {
                { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn.ToString() },
                { MwServerConstants.MobileNumber, requestParameter.CustomerMobile }
            };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            if (requestParameter.AmountTrxn <= 0 || string.IsNullOrWhiteSpace(requestParameter.CustomerMobile))
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, MwServerConstants.AmountTrxn + "," + MwServerConstants.MobileNumber));
            var channel = new FetchMerchantChannel().ExecuteOperation(new FetchMerchantChannelReq { Merchant = RequestMerchant });
            if (channel == null || !channel.WalletAccountId.HasValue)
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotWallet);

            responseParameter.TxnId = StartOTPTransfer.Start(channel, RequestTerminal, requestParameter.CustomerMobile, requestParameter.AmountTrxn, CubePwmsChannelId, CubePwmsSecretKey, RequestLanguage).TxnId;
        }
    }
}
