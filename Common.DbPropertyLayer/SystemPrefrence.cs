/*
 * Holds an activity threshold setting that can be tied to a bank and a date range. A null BankId,
 * DateFrom or DateTo leaves that part unset.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class SystemPrefrence
    {
        public long Id { get; set; }
        public long? BankId { get; set; }
        public int ActivityTransactionThreshold { get; set; }
        public bool ActivityIsCount { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
    }
}
