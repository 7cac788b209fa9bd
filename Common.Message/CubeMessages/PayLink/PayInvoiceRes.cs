namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The paid invoice: its number, its extra information and what to display
    /// </summary>
    public class PayInvoiceRes : PayLinkResponseBase
    {
        public string InvoiceNumber { get; set; }
        public string ExtraInformation { get; set; }
        public string DisplayData { get; set; }
    }
}
