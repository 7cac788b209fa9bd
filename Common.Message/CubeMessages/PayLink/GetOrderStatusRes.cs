namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// An order's status as the invoice cloud answers it (1 not paid, 2 paid, 3 cancelled), its key, currency and merchant reference
    /// </summary>
    public class GetOrderStatusRes : PayLinkResponseBase
    {
        public long OrderId { get; set; }
        public long OrderStatusCode { get; set; }
        public string OrderStatus { get; set; }
        public string OrderKey { get; set; }
        public int OrderCurrency { get; set; }
        public string MerchantReference { get; set; }
    }
}
