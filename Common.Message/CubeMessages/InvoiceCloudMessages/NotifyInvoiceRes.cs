using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The invoice cloud's receipt of the payment: what to display, the invoice number and its extra information
    /// </summary>
    public class NotifyInvoiceRes : CubeTerminalResponseBase
    {
        public string DisplayData { get; set; }
        public string InvoiceNumber { get; set; }
        public string ExtraInformation { get; set; }
    }
}
