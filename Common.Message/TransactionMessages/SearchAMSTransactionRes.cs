/*
 * Response for an AMS transaction search: two AMSTransactionSearch lists, TransactionlList and
 * TransactionNonSettledList, with totals, balances, count, bank name and DecimalFraction.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class SearchAMSTransactionRes : TransformResponseBase
    {
        public string BankName { get; set; }
        public int DecimalFraction { get; set; }
        public decimal MerchantAllBalance { get; set; }
        public decimal MerchantBalance { get; set; }
        /// <summary>
        /// TotalAmount and TotalNetAmount are non-nullable here, while the same-named fields on
        /// AMSTransactionSearch are nullable.
        /// </summary>
        public decimal TotalAmount { get; set; }
        public int TotalCount { get; set; }
        public decimal TotalNetAmount { get; set; }
        public List<AMSTransactionSearch> TransactionlList { get; set; }
        public List<AMSTransactionSearch> TransactionNonSettledList { get; set; }
    }
}
