namespace Common.Message.IntegrationMessages.PayMob
{
    /// <summary>
    /// Where a PayMob payment is paid from: a mobile wallet (subtype WALLET, the wallet's mobile as identifier)
    /// </summary>
    public class PayMobSource
    {
        public string identifier { get; set; }
        public string subtype { get; set; }
    }
}
