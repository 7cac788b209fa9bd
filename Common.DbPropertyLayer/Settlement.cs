/*
 * Stores one batch's sale and refund counts and totals for a merchant and terminal, each referred
 * to by an id and a reference id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Settlement
    {
        public long Id { get; set; }
        public int BatchId { get; set; }
        public DateTime Date { get; set; }
        public decimal MerchantId { get; set; }
        public int MerchantRefId { get; set; }
        public int RefundCount { get; set; }
        /// <summary>
        /// RefundTotals and SaleTotals are ints, unlike the long totals of SettlementTotals, so
        /// sums above int.MaxValue cannot be held here.
        /// </summary>
        public int RefundTotals { get; set; }
        public int SalesCount { get; set; }
        public int SaleTotals { get; set; }
        public decimal TerminalId { get; set; }
        public int TerminalNodeId { get; set; }
    }
}
