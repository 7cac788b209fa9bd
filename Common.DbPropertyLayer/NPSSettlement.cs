/*
 * Pairs an optional bank with a LastTransactionId and a non-nullable SettlementDate.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class NPSSettlement
    {
        public long Id { get; set; }
        public long? BankId { get; set; }
        public long LastTransactionId { get; set; }
        public DateTime SettlementDate { get; set; }
    }
}
