/*
 * Opens a wallet payment for the request merchant at the host whose message format is
 * TXN_Samsung_API. It first checks that the merchant's channel allows cards and that such a host
 * exists. It then resolves the currency, builds a CreateTransactionReq from the merchant and the
 * request, and sends it as JSON. The returned transaction id, link and encryption key parts go
 * back to the caller. The outgoing and incoming JSON are stored in ExternalRequest and
 * ExternalResponse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.IntegrationMessages;
using Common.Message.IntegrationMessages.Samsung;
using Framework.Core;
using Framework.Manager;
using Newtonsoft.Json;
using SOLRANEX.Utilities;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Opens a Samsung Pay payment of a card merchant at Samsung Pay's online payment service (the host of the format
    /// TXN_Samsung_API): the merchant's order (reference, amount in the currency's major unit) and where Samsung Pay returns the
    /// payer; answers Samsung Pay's transaction and the key that the Samsung Pay sheet encrypts the card with. The secure hash also
    /// covers the amount
    /// </summary>
    public class InitiateSamsungPayService : PayLinkOperationBase<InitiateSamsungPayReq, InitiateSamsungPayRes>
    {
        /// <summary>
        /// The amount is added to the data that the secure hash must cover.
        /// </summary>
        protected override Dictionary<string, string> GetSecureHashData(InitiateSamsungPayReq requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn } };
        }

        protected override void CheckRequiredFields(InitiateSamsungPayReq requestParameter)
        {
            // The amount must parse as a whole number above zero. "0", "-5" or "12.5" each add
            // AmountTrxn to the errors.
            if (!long.TryParse(requestParameter.AmountTrxn, out long amount) || amount <= 0)
                errors.Add(MwServerConstants.AmountTrxn);
        }

        protected override void ExecuteInternal(InitiateSamsungPayReq requestParameter, InitiateSamsungPayRes responseParameter)
        {
            var host = MWServer.Instance.HostsFactory.HostsList.FirstOrDefault(h => h.MessageFormat == MessageFormat.TXN_Samsung_API);
            // A channel without card payments and a missing host both give the same
            // SamsungPayNotEnabled error.
            if (!merchantChannel.IsAllowCard || host == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.SamsungPayNotEnabled);
            }
            // With no currency in the request, the bank's default currency setting is used. A bank
            // without one leaves currencyId null, and no currency is matched.
            var currencyId = string.IsNullOrWhiteSpace(requestParameter.CurrencyCodeTrxn)
                ? SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value)?.ParamValue : requestParameter.CurrencyCodeTrxn;
            // Ids are compared as strings. An unmatched currency sends a null currency name and
            // converts with two decimal places.
            var currency = CacheManager.Instance.CurrencyList.FirstOrDefault(c => c.Id.ToString() == currencyId);
            // With no merchant reference, the order number is a new GUID in "N" form (32 hex
            // digits without dashes). merchantReference itself stays as given.
            var payment = new CreateTransactionReq
            {
                serviceId = requestMerchant.MerchantId.ToString("0"),
                callback = requestParameter.CallbackURL,
                orderNumber = string.IsNullOrWhiteSpace(requestParameter.MerchantReference) ? Guid.NewGuid().ToString("N") : requestParameter.MerchantReference,
                merchantName = requestMerchant.MerchantName,
                merchantReference = requestParameter.MerchantReference,
                currency = currency?.Describtion,
                total = AmountConverter.ConvertFromPiaster(decimal.Parse(requestParameter.AmountTrxn), currency?.DecimalPlace ?? 2).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)
            };
            // Both exchanges are recorded before the result is checked, so they are kept even when
            // the method throws.
            ExternalRequest = JsonConvert.SerializeObject(payment);
            // An answer that is not a SharedRes becomes null, and is then reported as a connection
            // error.
            var answer = host.SendMessage(payment, null) as SharedRes;
            ExternalResponse = answer?.ResponseStr;
            var opened = string.IsNullOrWhiteSpace(answer?.ResponseStr) ? null : JsonConvert.DeserializeObject<CreateTransactionRes>(answer.ResponseStr);
            // Any resultCode other than "0" is a failure. The host's message is used when there is
            // one, and ServerConnectionError otherwise.
            if (opened == null || opened.resultCode != "0")
            {
                throw new SOLRANEXBusinessException(opened?.resultMessage ?? MwServerConstants.ServerConnectionError);
            }
            responseParameter.TransactionId = opened.id;
            responseParameter.Href = opened.href;
            // The key fields stay null when the answer has no encInfo.
            responseParameter.KeyId = opened.encInfo?.keyId;
            responseParameter.Mod = opened.encInfo?.mod;
            responseParameter.Exp = opened.encInfo?.exp;
            responseParameter.Success = true;
        }
    }
}
