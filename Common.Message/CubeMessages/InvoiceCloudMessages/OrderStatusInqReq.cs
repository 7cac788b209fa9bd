using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// A pay-link order whose status is asked
    /// </summary>
    public class OrderStatusInqReq : CubeTerminalRequestBase
    {
        public long OrderId { get; set; }
    }
}
