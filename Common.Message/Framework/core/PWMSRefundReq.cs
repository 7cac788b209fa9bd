/*
 * Request that carries a PWMS refund: the amount and reason, the original Transaction, its
 * merchant and full channel setup, the refund transaction details, and the IsEnableMultiRefund and
 * IsShadowUpdated flags.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class PWMSRefundReq : RequestBase
    {
        public decimal Amount { get; set; }
        public Merchant CurrentMerchant { get; set; }
        public bool IsEnableMultiRefund { get; set; }
        public bool IsShadowUpdated { get; set; }
        public FetchMerchantChannelRes MerchantChannel { get; set; }
        public string RefundReason { get; set; }
        public RefundTransactionDetails RefundTransactionDetails { get; set; }
        public Transaction Txn { get; set; }
    }
}
