namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks the invoice cloud for an invoice before its payment: its number, biller and service, and the amount to pay (in the currency's major unit, where the invoice's must be checked)
    /// </summary>
    public class InvoiceInqReq : PayLinkRequestBase
    {
        public string InvoiceNumber { get; set; }
        public string BillerId { get; set; }
        public string ServiceId { get; set; }
        public decimal Amount { get; set; }
        public bool IsLocalInvoice { get; set; }
    }
}
