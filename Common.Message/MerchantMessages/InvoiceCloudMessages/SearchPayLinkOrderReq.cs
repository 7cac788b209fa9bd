/*
 * Request message for a search with paging and sorting: CurrentPage and PageSize pick the page,
 * SortCol and SortDir are strings, and the nullable date range, PaymentStatus and TerminalId may
 * be left null. MerchantId is a non-nullable decimal and defaults to zero.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderReq : TransformRequestBase
    {
        public int CurrentPage { get; set; }
        public DateTime? InsertionDateTimeFrom { get; set; }
        public DateTime? InsertionDateTimeTo { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantReference { get; set; }
        public int PageSize { get; set; }
        public int? PaymentStatus { get; set; }
        public string SortCol { get; set; }
        public string SortDir { get; set; }
        public decimal? TerminalId { get; set; }
    }
}
