using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A stage of a MoMo Pay refund of a transaction
    /// </summary>
    public class MomoPayRefundTxnDetails
    {
        public long Id { get; set; }
        public DateTime? DateTime { get; set; }
        public long? TransactionId { get; set; }
        public long? MasterTransactionId { get; set; }
        public long MerchantRefId { get; set; }
        public long? TerminalNodeId { get; set; }
        public string Reason { get; set; }
        public int? Stage { get; set; }
        public int? Status { get; set; }
        public decimal? TransactionAmount { get; set; }
        public decimal? TransactionDeliveryAmount { get; set; }
        public decimal? TransactionLogisticFees { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public int TotalCount { get; set; }
    }
}
