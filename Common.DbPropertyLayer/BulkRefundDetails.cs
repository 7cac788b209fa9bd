/*
 * One row of a bulk refund file, giving a system reference or external id, the amount as text and
 * a reason. TotalCount here is a double, unlike the int counts elsewhere.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkRefundDetails
    {
        public long Id { get; set; }
        public long BulkRefundMasterId { get; set; }
        public DateTime CreateDate { get; set; }
        public string Message { get; set; }
        public string RefundReason { get; set; }
        public int RowNum { get; set; }
        public int Status { get; set; }
        public string SystemReference { get; set; }
        public string TransactionAmount { get; set; }
        public double TotalCount { get; set; }
        public string ExternalTxnId { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
