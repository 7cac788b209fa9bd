using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The order as it now is
    /// </summary>
    public class CancelPaymentOrderRes : CubeTerminalResponseBase
    {
        public long OrderId { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
        public string Message { get; set; }
    }
}
