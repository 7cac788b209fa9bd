/*
 * Holds the values of a shadow balance update: old and current balance, current and new running CR
 * and DR totals, and the CR counts as strings. It also carries a transaction status flag and a
 * limit status int.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UpdateShadowBalance
    {
        public string CurrentRunningCRCount { get; set; }
        public int TransactionLimitStatus { get; set; }
        public bool TrxnStatus { get; set; }
        public string NewRunningCRCount { get; set; }
        public decimal CurrentBalance { get; set; }
        public decimal CurrentRunningCR { get; set; }
        public decimal CurrentRunningDR { get; set; }
        public decimal NewRunningCR { get; set; }
        public decimal NewRunningDR { get; set; }
        public decimal OldBalance { get; set; }
    }
}
