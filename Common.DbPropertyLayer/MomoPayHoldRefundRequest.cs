using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A MoMo Pay refund that waits for the merchant's balance (its transfers after delivery) to pay it back
    /// </summary>
    public class MomoPayHoldRefundRequest
    {
        public long Id { get; set; }
        public int MerchantRefId { get; set; }
        public long RefundTransactionAmount { get; set; }
        public int Status { get; set; }
    }
}
