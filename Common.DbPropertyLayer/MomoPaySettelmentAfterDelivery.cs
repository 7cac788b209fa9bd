using System;
using Common.Constants;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A MoMo Pay transfer after delivery: the merchant's amount and the delivery, commission and logistic fees parts of a master transaction
    /// </summary>
    public class MomoPaySettelmentAfterDelivery
    {
        public long? OriginalId { get; set; }
        public bool IsRefund { get; set; }
        public long Id { get; set; }
        public long MasterTransactionId { get; set; }
        public long? TransactionId { get; set; }
        public int MerchantRefId { get; set; }
        public int? TerminalNodeId { get; set; }
        public long? Amount { get; set; }
        public long DeliveryAmount { get; set; }
        public long? CommissionAmount { get; set; }
        public long? LogisticFeesAmount { get; set; }
        public long? DeliveryOriginalId { get; set; }
        public long? CommissionOriginalId { get; set; }
        public long? LogisticFeesOriginalId { get; set; }
        public int? Status { get; set; }
        public DateTime CreateDate { get; set; } = DateTime.Now;
        public bool IsSettled { get; set; }
        public string ServiceName { get; set; }
        public Source? source { get; set; }
    }
}
