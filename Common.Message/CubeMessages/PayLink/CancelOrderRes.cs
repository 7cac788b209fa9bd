namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The cancelled order as the invoice cloud now holds it
    /// </summary>
    public class CancelOrderRes : PayLinkResponseBase
    {
        public long OrderId { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
    }
}
