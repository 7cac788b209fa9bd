namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A pushed order's status (NEW, Paid, Cancelled; a NEW order past its expiry is Expired) and the sale that paid it
    /// </summary>
    public class PushOrderStatusRes : PayLinkResponseBase
    {
        public long PushOrderId { get; set; }
        public string Status { get; set; }
        public long? TxnId { get; set; }
    }
}
