using System;
using Common.Constants;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An order pushed to a terminal for payment (its amount in the currency's major unit, its merchant reference); paid
    /// by the transaction TxnId
    /// </summary>
    public class PushPaymentOrder
    {
        public long Id { get; set; }
        public int MerchantRefId { get; set; }
        public int NodeId { get; set; }
        public PushPaymentOrderEnums.PushOrderStatus Status { get; set; }
        public decimal Amount { get; set; }
        public int CurrencyId { get; set; }
        public string MerchantReference { get; set; }
        public DateTime? CreationTime { get; set; }
        public DateTime ExpiryDateTime { get; set; }
        public DateTime? UpdateTime { get; set; }
        public long? TxnId { get; set; }
    }
}
