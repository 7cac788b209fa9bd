namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// The payer's billing data that a PayMob payment key asks for
    /// </summary>
    public class PayMobBillingData
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string phone_number { get; set; }
        public string apartment { get; set; }
        public string floor { get; set; }
        public string street { get; set; }
        public string building { get; set; }
        public string city { get; set; }
        public string country { get; set; }
        public string state { get; set; }
    }
}
