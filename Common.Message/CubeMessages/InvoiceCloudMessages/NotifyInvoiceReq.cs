using Common.Message.CubeMessages;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// Tells the invoice cloud that a stored sale of the terminal (SystemReference) paid an invoice
    /// </summary>
    public class NotifyInvoiceReq : CubeTerminalRequestBase
    {
        public string InvoiceNumber { get; set; }
        public string BillerId { get; set; }
        public string ServiceId { get; set; }
        public long SystemReference { get; set; }
        public bool IsLocalInvoice { get; set; }
    }
}
