using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// A pay-link order of the terminal's merchant whose payments are asked
    /// </summary>
    public class InvoicePaymentsSearchReq : CubeTerminalRequestBase
    {
        public long OrderId { get; set; }
    }
}
