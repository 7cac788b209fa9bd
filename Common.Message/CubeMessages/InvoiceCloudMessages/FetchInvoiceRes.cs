using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The invoice cloud's references of the invoice
    /// </summary>
    public class FetchInvoiceRes : CubeTerminalResponseBase
    {
        public string Reference1 { get; set; }
        public string Reference2 { get; set; }
        public string Reference3 { get; set; }
        public string Message { get; set; }
    }
}
