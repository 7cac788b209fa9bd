using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The order that the sale paid
    /// </summary>
    public class NotifyOrderPaymentRes : CubeTerminalResponseBase
    {
        public long OrderId { get; set; }
    }
}
