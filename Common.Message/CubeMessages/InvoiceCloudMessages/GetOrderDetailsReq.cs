using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// A pay-link order of the terminal whose details are asked
    /// </summary>
    public class GetOrderDetailsReq : CubeTerminalRequestBase
    {
        public long OrderId { get; set; }
    }
}
