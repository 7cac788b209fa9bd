using System;

namespace Common.Message.ApprovalPipelineMessages
{
    /// <summary>
    /// A row of an approval batch (ApprovalBatchDetail) with the AMS transaction it holds
    /// </summary>
    public class ApprovalBatchTransaction
    {
        public long ID { get; set; }
        public long BatchId { get; set; }
        public int AMSTransactionId { get; set; }
        public int StatusId { get; set; }
        public long? TxnId { get; set; }
        public int? MerchantRefID { get; set; }
        public int? TransactionTypeId { get; set; }
        public decimal? Amount { get; set; }
        public decimal? NetAmount { get; set; }
        public bool? IsSettled { get; set; }
        public bool? IsSuspect { get; set; }
        public DateTime? CreateDateTime { get; set; }
    }
}
