namespace Common.Message.CubeMessages
{
    /// <summary>
    /// PayMob's order and transaction of the payment, whether it waits for the customer (Pending), and where the customer
    /// confirms it
    /// </summary>
    public class PayMobRes : CubeTerminalResponseBase
    {
        public long PayMobOrderId { get; set; }
        public long PayMobTransactionId { get; set; }
        public bool Pending { get; set; }
        public string RedirectUrl { get; set; }
    }
}
