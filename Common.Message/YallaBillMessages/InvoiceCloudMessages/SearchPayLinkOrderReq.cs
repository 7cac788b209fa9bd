/*
 * Request with a non-nullable decimal MerchantId, an optional TerminalId, an insertion date range
 * and PaymentStatus, a MerchantReference, and paging and sorting values. PageSize and CurrentPage
 * are non-nullable ints that read 0 when unset, while SortCol and SortDir are free-form strings.
 */
using System;
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderReq : YallaBillRequestBase
    {
        public decimal MerchantId { get; set; }
        public decimal? TerminalId { get; set; }
        public DateTime? InsertionDateTimeFrom { get; set; }
        public DateTime? InsertionDateTimeTo { get; set; }
        public int? PaymentStatus { get; set; }
        public string MerchantReference { get; set; }
        public int PageSize { get; set; }
        public int CurrentPage { get; set; }
        public string SortCol { get; set; }
        public string SortDir { get; set; }
    }
}
