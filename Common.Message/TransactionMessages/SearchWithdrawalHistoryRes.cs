/*
 * Returns SearchWithdrawalHistoryResult rows in TransactionlList, with a TotalCount and a
 * DecimalFraction integer. Each is set independently, and no member is derived from another.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchWithdrawalHistoryRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public int TotalCount { get; set; }
        public List<SearchWithdrawalHistoryResult> TransactionlList { get; set; }
    }
}
