/*
 * Starts a 3-D Secure authentication for a card payment. The secure hash includes the amount, and
 * required fields demand a positive whole-number amount, a PAN and an expiry date. ExecuteInternal
 * fills a ThreeDSTrxn from the merchant's card host and the request, registers it through
 * Create3DSTxn under a fresh GUID, and answers the transaction id, the GUID and an authentication
 * URL built from that GUID.
 */
using System;
using System.Collections.Generic;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Manager;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// Opens a card payment's 3-D Secure transaction at the 3-D Secure server (PayLinkOperationBase.Create3DSTxn, which keeps the
    /// request for its payment) and answers the server's page where the payer authenticates; Process3DSTransaction pays it
    /// once authenticated. The secure hash also covers the amount
    /// </summary>
    public class Compose3DSTransactionService : PayLinkCardOperationBase<Compose3DSTransactionReq, Compose3DSTransactionRes>
    {
        protected override Dictionary<string, string> GetSecureHashData(Compose3DSTransactionReq requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.AmountTrxn, requestParameter.AmountTrxn } };
        }

        protected override void CheckRequiredFields(Compose3DSTransactionReq requestParameter)
        {
            // The amount must parse as a long greater than 0: "1500" passes, while "0", "-5" and
            // "15.00" are rejected.
            if (string.IsNullOrWhiteSpace(requestParameter.AmountTrxn) || !long.TryParse(requestParameter.AmountTrxn, out long amount) || amount <= 0)
                errors.Add(MwServerConstants.AmountTrxn);
            if (string.IsNullOrWhiteSpace(requestParameter.PAN))
                errors.Add(MwServerConstants.PAN);
            if (string.IsNullOrWhiteSpace(requestParameter.DateExpiration))
                errors.Add(MwServerConstants.DateExpiration);
        }

        protected override void ExecuteInternal(Compose3DSTransactionReq requestParameter, Compose3DSTransactionRes responseParameter)
        {
            var host = MerchantCardHost();
            // A missing currency is filled with the bank's default currency and written back into
            // the request, so Create3DSTxn receives it too; BankId must have a value here.
            if (string.IsNullOrWhiteSpace(requestParameter.CurrencyCodeTrxn))
            {
                requestParameter.CurrencyCodeTrxn = SysConfigurationManager.GetDefaultCurrency(requestMerchant.BankId.Value)?.ParamValue;
            }
            // The same GUID goes to Create3DSTxn and into the authentication URL, so both must use
            // this one value.
            var txnGuid = Guid.NewGuid();
            // Command is "authorize" when IsAuthorization(host) is true and "pay" otherwise.
            // CardType follows the first PAN digit: 4 gives VISA, 5 or 2 gives MASTERCARD,
            // anything else CARD. The currency must be numeric text, or int.Parse throws.
            var threeDSTrxn = new ThreeDSTrxn
            {
                Amount = decimal.Parse(requestParameter.AmountTrxn),
                Currency = int.Parse(requestParameter.CurrencyCodeTrxn),
                Command = IsAuthorization(host) ? "authorize" : "pay",
                Gateway = host?.HostName,
                GatewayType = host?.MessageFormat.ToString(),
                MerchantAccount = requestMerchant.MerchantId.ToString("0"),
                MerchantName = requestMerchant.MerchantName,
                MerchTxnRef = requestParameter.MerchantReference,
                OrderInfo = requestParameter.OrderId,
                ReturnURL = requestParameter.ReturnURL,
                CardType = requestParameter.PAN.StartsWith("4") ? "VISA" : requestParameter.PAN.StartsWith("5") || requestParameter.PAN.StartsWith("2") ? "MASTERCARD" : "CARD",
                Version = "2",
                Is3ds2 = bool.TrueString,
                Lang = RequestLanguage.ToString()
            };
            responseParameter.ThreeDSTxnId = Create3DSTxn(requestParameter, threeDSTrxn, txnGuid);
            // An id of 0 or less means the 3-D Secure server did not register the transaction, so
            // a system error is raised and no URL is returned.
            if (responseParameter.ThreeDSTxnId <= 0)
            {
                throw new SOLRANEXSystemException("3DS Server Error");
            }
            responseParameter.TxnGuid = txnGuid.ToString();
            // Trailing slashes are trimmed from the configured server address, so a value ending
            // in '/' gives no double slash before Authenticate.
            responseParameter.AuthenticationUrl = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.ThreeDSServerUrl).TrimEnd('/') + "/Authenticate/" + txnGuid;
            responseParameter.Success = true;
        }
    }
}
