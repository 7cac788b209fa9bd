using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The terminal's last pay-link order at the invoice cloud
    /// </summary>
    public class GetLastOrderRes : CubeTerminalResponseBase
    {
        public long OrderId { get; set; }
        public string OrderKey { get; set; }
        public decimal Amount { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
        public string PayerName { get; set; }
        public string BillerRefNumber { get; set; }
    }
}
