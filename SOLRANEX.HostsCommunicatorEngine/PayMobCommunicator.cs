using Common.Constants;
using Common.Message.IntegrationMessages.PayMob;
using Framework.Manager;

namespace SOLRANEX.HostsCommunicatorEngine
{
    /// <summary>
    /// Talks to PayMob's Accept API at the address in the parameter PayMobServiceUrl (of the bank, else the system's):
    /// an authentication token for the API key, an order, a payment key for the order and the wallet integration, and the
    /// payment of that key from a mobile wallet; each request and answer is logged
    /// </summary>
    public class PayMobCommunicator
    {
        public static PayMobCommunicator Instance { get; } = new PayMobCommunicator();

        private static T Post<T>(string path, object request, long? bankId, CUBELang language)
        {
            return JsonServiceRequest.Send<T>(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PayMobServiceUrl, bankId).TrimEnd('/') + path, request, language, "PayMob" + path);
        }

        public PayMobAuthRes Authenticate(long? bankId, CUBELang language)
        {
            return Post<PayMobAuthRes>("/api/auth/tokens", new PayMobAuthReq { api_key = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PayMobApiKey, bankId) }, bankId, language);
        }

        public PayMobOrderRes RegisterOrder(PayMobOrderReq order, long? bankId, CUBELang language)
        {
            return Post<PayMobOrderRes>("/api/ecommerce/orders", order, bankId, language);
        }

        public PayMobPaymentKeyRes GetPaymentKey(PayMobPaymentKeyReq paymentKey, long? bankId, CUBELang language)
        {
            if (paymentKey.integration_id == 0)
            {
                int integrationId;
                int.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.PayMobIntegrationId, bankId), out integrationId);
                paymentKey.integration_id = integrationId;
            }
            return Post<PayMobPaymentKeyRes>("/api/acceptance/payment_keys", paymentKey, bankId, language);
        }

        public PayMobPayRes Pay(PayMobPayReq payment, long? bankId, CUBELang language)
        {
            return Post<PayMobPayRes>("/api/acceptance/payments/pay", payment, bankId, language);
        }
    }
}
