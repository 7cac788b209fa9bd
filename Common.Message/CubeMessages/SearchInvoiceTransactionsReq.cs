using System;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The terminal's invoice payments asked for: of an invoice, between two dates (each optional), one page of them, the
    /// newest first
    /// </summary>
    public class SearchInvoiceTransactionsReq : CubeTerminalRequestBase
    {
        public string InvoiceNumber { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
    }
}
