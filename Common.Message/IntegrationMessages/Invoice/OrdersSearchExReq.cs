using System;

namespace Common.Message.IntegrationMessages.Invoice
{
    /// <summary>
    /// Asks the invoice cloud for the merchant's orders, filtered where a filter is given, one page of them
    /// </summary>
    public class OrdersSearchExReq
    {
        public decimal MerchantId { get; set; }
        public decimal? TerminalId { get; set; }
        public DateTime? InsertionDateFrom { get; set; }
        public DateTime? InsertionDateTo { get; set; }
        public int? PaymentStatus { get; set; }
        public string MerchantReference { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
        public string SortCol { get; set; }
        public string SortDir { get; set; }
    }
}
