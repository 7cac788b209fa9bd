using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// A PayMob order (POST api/ecommerce/orders) of an amount in cents (the currency's smallest unit), with the merchant's
    /// own reference
    /// </summary>
    public class PayMobOrderReq
    {
        public string auth_token { get; set; }
        public bool delivery_needed { get; set; }
        public long amount_cents { get; set; }
        public string currency { get; set; }
        public string merchant_order_id { get; set; }
        public List<object> items { get; set; }
    }
}
