/*
 * Request to refund a P2M mVisa transaction: the amount, the transaction and its refund details.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.mVisaMessages
{
    public class P2MRefundmVisaReq : TransformRequestBase
    {
        public decimal Amount { get; set; }
        public RefundTransactionDetails RefundTransactionDetails { get; set; }
        public Transaction Transaction { get; set; }
    }
}
