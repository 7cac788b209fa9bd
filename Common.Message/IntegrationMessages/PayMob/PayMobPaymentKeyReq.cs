namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// A PayMob payment key (POST api/acceptance/payment_keys) for an order's amount through an integration (the wallet's)
    /// </summary>
    public class PayMobPaymentKeyReq
    {
        public string auth_token { get; set; }
        public long amount_cents { get; set; }
        public int expiration { get; set; }
        public long order_id { get; set; }
        public PayMobBillingData billing_data { get; set; }
        public string currency { get; set; }
        public int integration_id { get; set; }
    }
}
