/*
 * Records one fee amount for a transaction, with its date and an int fee type.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionFee
    {
        public long Id { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
        public int FeeType { get; set; }
        public long TransactionId { get; set; }
    }
}
