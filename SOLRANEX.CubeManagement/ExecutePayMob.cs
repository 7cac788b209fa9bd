using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Common.Message.IntegrationMessages.PayMob;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.CubeManagement
{
    public class ExecutePayMob : ExecutePayMob<PayMobReq, PayMobRes>
    {
    }

    /// <summary>
    /// A payment of a PayMob merchant (IsPayMobEnabled) from a customer's mobile wallet through PayMob's Accept API:
    /// a token for the API key, an order of the amount (the merchant's reference as its own), a payment key of the
    /// wallet integration for the order, and the payment of that key from the wallet; answers PayMob's order and
    /// transaction, whether it waits for the customer and where the customer confirms it. The secure hash also covers
    /// the amount and the mobile
    /// </summary>
    public class ExecutePayMob<T, R> : CubeTerminalOperationBase<T, R>
        where T : PayMobReq, new()
        where R : PayMobRes, new()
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
            if (!RequestMerchant.IsPayMobEnabled)
                throw new SOLRANEXBusinessException(MwServerConstants.MerchantNotPayMob);
            if (requestParameter.AmountTrxn <= 0 || string.IsNullOrWhiteSpace(requestParameter.CustomerMobile))
                throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, MwServerConstants.AmountTrxn + "," + MwServerConstants.MobileNumber));

            var bankId = RequestMerchant.BankId;
            var currency = string.IsNullOrWhiteSpace(requestParameter.Currency) ? "EGP" : requestParameter.Currency;
            var token = Answered(PayMobCommunicator.Instance.Authenticate(bankId, RequestLanguage), true, null).token;
            var order = Answered(PayMobCommunicator.Instance.RegisterOrder(new PayMobOrderReq
            {
                auth_token = token,
                delivery_needed = false,
                amount_cents = requestParameter.AmountTrxn,
                currency = currency,
                merchant_order_id = requestParameter.MerchantReference,
                items = new List<object>()
            }, bankId, RequestLanguage), true, null);
            var paymentKey = Answered(PayMobCommunicator.Instance.GetPaymentKey(new PayMobPaymentKeyReq
            {
                auth_token = token,
                amount_cents = requestParameter.AmountTrxn,
                expiration = 3600,
                order_id = order.id,
                currency = currency,
                billing_data = new PayMobBillingData
                {
                    first_name = RequestMerchant.MerchantName, last_name = RequestTerminal.Name, email = "NA", phone_number = requestParameter.CustomerMobile,
                    apartment = "NA", floor = "NA", street = "NA", building = "NA", city = "NA", country = "EG", state = "NA"
                }
            }, bankId, RequestLanguage), true, null);
            var payment = Answered(PayMobCommunicator.Instance.Pay(new PayMobPayReq
            {
                source = new PayMobSource { identifier = requestParameter.CustomerMobile, subtype = "WALLET" },
                payment_token = paymentKey.token
            }, bankId, RequestLanguage), true, null);
            if (!payment.pending && !payment.success)
                throw new SOLRANEXBusinessException(MwServerConstants.TransactionError);

            responseParameter.PayMobOrderId = order.id;
            responseParameter.PayMobTransactionId = payment.id;
            responseParameter.Pending = payment.pending;
            responseParameter.RedirectUrl = payment.redirect_url;
        }
    }
}
