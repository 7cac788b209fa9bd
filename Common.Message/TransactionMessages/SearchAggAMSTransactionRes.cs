/*
 * Carries a list of SearchAggAMSTransactionResult rows alongside separate totals for amount, net
 * amount and count. Nothing here computes those totals from the list.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchAggAMSTransactionRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public decimal TotalTransactionAmount { get; set; }
        public int TotalTransactionCount { get; set; }
        public decimal TotalTransactionNetAmount { get; set; }
        public List<SearchAggAMSTransactionResult> TransactionlList { get; set; }
    }
}
