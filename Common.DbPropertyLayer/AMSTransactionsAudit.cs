/*
 * An audit message for a transaction row; AMSTxnID is an int, while the optional TrxnId is a long.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AMSTransactionsAudit
    {
        public long Id { get; set; }
        public int AMSTxnID { get; set; }
        public string AuditMessage { get; set; }
        public DateTime CreateDateTime { get; set; }
        public long? TrxnId { get; set; }
    }
}
