/*
 * Request holding card, STAN and URN strings, an amount range, a date range and several ids. The
 * dates, amounts, BankId and ResponseCode are nullable; the other ints are not.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchTransactionReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        /// <summary>
        /// Non-nullable ints such as this one default to 0, so an unset value cannot be told apart
        /// from an explicit 0.
        /// </summary>
        public int BatchNumber { get; set; }
        public string CardNumber { get; set; }
        public DateTime? endDate { get; set; }
        public int HostRefID { get; set; }
        public decimal? maxAmount { get; set; }
        public int MerchantBranchId { get; set; }
        public int MerchantRefID { get; set; }
        public decimal? minAmount { get; set; }
        public int? ResponseCode { get; set; }
        public string STAN { get; set; }
        public DateTime? startDate { get; set; }
        public int TerminalID { get; set; }
        public int TransactionTypeId { get; set; }
        public string URN { get; set; }
    }
}
