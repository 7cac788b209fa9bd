/*
 * Filter and paging for the merchant's transaction search. The nullable fields can be left unset,
 * while TransactionTypeId, PageNumber and PageSize are plain ints that are zero when not given.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class FilterTransactionReq : PayLinkRequestBase
    {
        /// <summary>
        /// DateFrom and DateTo bound the date range; either may be null.
        /// </summary>
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public int TransactionTypeId { get; set; }
        public decimal? MinAmount { get; set; }
        public decimal? MaxAmount { get; set; }
        public int? ResponseCode { get; set; }
        public string TransactionTerminalId { get; set; }
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
