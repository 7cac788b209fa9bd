/*
 * Answer to an invoice inquiry, holding three reference strings beside the base response's fields.
 */
namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The invoice's references
    /// </summary>
    public class InvoiceInqRes : PayLinkResponseBase
    {
        public string Reference1 { get; set; }
        public string Reference2 { get; set; }
        public string Reference3 { get; set; }
    }
}
