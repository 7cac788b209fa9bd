/*
 * Attaches a reason, an int source code and an optional creator user id to a refund, pointing back
 * through OriginalTxnId.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class RefundTransactionDetails
    {
        public long Id { get; set; }
        public long OriginalTxnId { get; set; }
        public string RefundReason { get; set; }
        public int RefundSource { get; set; }
        public int? RefundUserCreatorId { get; set; }
    }
}
