namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// A PayMob payment (POST api/acceptance/payments/pay) of a payment key from a source
    /// </summary>
    public class PayMobPayReq
    {
        public PayMobSource source { get; set; }
        /// <summary>
        /// The underscore is part of the member name; renaming it changes its serialized name.
        /// </summary>
        public string payment_token { get; set; }
    }
}
