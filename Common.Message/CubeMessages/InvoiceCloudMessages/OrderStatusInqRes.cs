using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The order's status (the invoice cloud's code and name), key, currency and merchant reference
    /// </summary>
    public class OrderStatusInqRes : CubeTerminalResponseBase
    {
        public long OrderStatusCode { get; set; }
        public string OrderStatus { get; set; }
        public string OrderKey { get; set; }
        public int OrderCurrency { get; set; }
        public string MerchantReference { get; set; }
    }
}
