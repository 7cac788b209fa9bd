/*
 * A per-bank, per-date report row in which Value and Volume are kept as strings rather than
 * numbers.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BankSVADetailsReport
    {
        public long Id { get; set; }
        public long? BankId { get; set; }
        public DateTime? SVADate { get; set; }
        public string TransactionType { get; set; }
        public string Value { get; set; }
        public string Volume { get; set; }
    }
}
