/*
 * Holds an mVisa order: order id, an amount that may be null, date, int status, terminal node, and
 * an mVisa transaction id that may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class mVisaOrder
    {
        public long Id { get; set; }
        public decimal? Amount { get; set; }
        public DateTime Date { get; set; }
        public string OrderId { get; set; }
        public int Status { get; set; }
        public int TerminalNodeId { get; set; }
        public long? mVisaTransactionId { get; set; }
    }
}
