namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The order as the invoice cloud holds it after the payment
    /// </summary>
    public class PayOnDeliveryResponse : PayLinkResponseBase
    {
        public long OrderId { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
    }
}
