/*
 * Records one withdrawal for an aggregator on a date, with a total amount that may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class WithdrawalHistory
    {
        public long Id { get; set; }
        public int AggregatorID { get; set; }
        public DateTime Date { get; set; }
        public decimal? TotalAmount { get; set; }
    }
}
