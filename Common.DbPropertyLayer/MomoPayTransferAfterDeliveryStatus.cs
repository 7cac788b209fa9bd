/*
 * Tracks a transfer's net and refunded amounts as longs, along with its status enum, its
 * settlement flag and optional hold and timing fields.
 */
using System;
using Common.Constants;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A MoMo Pay transfer to a merchant after delivery and its status
    /// </summary>
    public class MomoPayTransferAfterDeliveryStatus
    {
        public long Id { get; set; }
        public long TransactionId { get; set; }
        public long MerchantRefId { get; set; }
        public long BankId { get; set; }
        public int CurrencyId { get; set; }
        public long NetAmount { get; set; }
        public long RefundAmount { get; set; }
        public long RefundDeliveryAmount { get; set; }
        public long RefundedLogisticFees { get; set; }
        /// <summary>
        /// An object created without setting Status holds the zero value of
        /// MomoPayTransferAfterDeliveryStatusEum.
        /// </summary>
        public MomoPayTransferAfterDeliveryStatusEum Status { get; set; }
        public bool IsSettled { get; set; }
        public int? HoldReason { get; set; }
        /// <summary>
        /// HoldRequestRefId and HoldReason are nullable and stay null unless they are set.
        /// </summary>
        public Guid? HoldRequestRefId { get; set; }
        public DateTime? SettelmentDateTime { get; set; }
        public DateTime? TransferDateTime { get; set; }
        public long? SettlementTransactionId { get; set; }
        public string CallBackRequestURL { get; set; }
    }
}
