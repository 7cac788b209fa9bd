/*
 * Response that gives one total per transaction type, plus an overall count and amount across the
 * totals.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions.Merchant
{
    public class CalculateTotalsRes : PayLinkResponseBase
    {
        public List<FinancialTransactionsTotal> Totals { get; set; }
        public int TotalCount { get; set; }
        public decimal TotalAmount { get; set; }
    }
}
