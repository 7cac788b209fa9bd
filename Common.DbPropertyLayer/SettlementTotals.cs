/*
 * Sums sale and refund amounts as longs with their int counts, all zero when unset.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SettlementTotals
    {
        public long RefundTotalAmount { get; set; }
        public int RefundTotalCount { get; set; }
        public long SaleTotalAmount { get; set; }
        public int SaleTotalCount { get; set; }
    }
}
