namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A payment through PayMob of an amount (in the currency's smallest unit) from a customer's mobile wallet
    /// </summary>
    public class PayMobReq : CubeTerminalRequestBase
    {
        public long AmountTrxn { get; set; }
        public string Currency { get; set; }
        public string CustomerMobile { get; set; }
        public string MerchantReference { get; set; }
    }
}
