namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Tells the invoice cloud that an approved sale of the merchant's terminal (SystemReference) paid the invoice
    /// </summary>
    public class PayInvoiceReq : PayLinkRequestBase
    {
        public string InvoiceNumber { get; set; }
        public string BillerId { get; set; }
        public string ServiceId { get; set; }
        public bool IsLocalInvoice { get; set; }
        public long SystemReference { get; set; }
    }
}
