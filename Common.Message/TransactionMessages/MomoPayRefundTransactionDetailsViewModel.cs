/*
 * View row for one refund transaction detail: ids, merchant and terminal references, reason, stage
 * and status, and the amount, delivery amount and logistic fees.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class MomoPayRefundTransactionDetailsViewModel
    {
        public DateTime? DateTime { get; set; }
        /// <summary>
        /// Id, MerchantId, MerchantRefId and TerminalId are non-nullable longs, while the other ids
        /// and all amounts are nullable.
        /// </summary>
        public long Id { get; set; }
        public long? MasterTransactionId { get; set; }
        public long MerchantId { get; set; }
        public long MerchantRefId { get; set; }
        public string Reason { get; set; }
        public int? Stage { get; set; }
        public int? Status { get; set; }
        public long TerminalId { get; set; }
        public long? TerminalNodeId { get; set; }
        public decimal? TransactionAmount { get; set; }
        public decimal? TransactionDeliveryAmount { get; set; }
        public long? TransactionId { get; set; }
        public decimal? TransactionLogisticFees { get; set; }
    }
}
