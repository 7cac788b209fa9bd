/*
 * Logs one audit message about a merchant's shadow balance, with the method code, the transaction
 * type and the original transaction id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ShadowBalanceAudit
    {
        public long Id { get; set; }
        public string AuditMessage { get; set; }
        public DateTime CreateDate { get; set; }
        public int MerchantRefId { get; set; }
        public int MethodId { get; set; }
        public long OriginalTrxnId { get; set; }
        public int TransactionTypeId { get; set; }
    }
}
