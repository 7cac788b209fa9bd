/*
 * Request to refund a transaction: amount, card fields, a token flag, a bulk flag, reason text and
 * user credentials.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class RefundTransactionReq : TransformRequestBase
    {
        /// <summary>
        /// Amount is non-nullable here, unlike CaptureTransactionReq.Amount, so an unset amount
        /// arrives as 0 rather than null.
        /// </summary>
        public decimal Amount { get; set; }
        public string CardHolderName { get; set; }
        public string CVV2 { get; set; }
        public string ExpiryDate { get; set; }
        public bool HasToken { get; set; }
        public bool IsBulkRefund { get; set; }
        public string PAN { get; set; }
        public string RefundReason { get; set; }
        public long TransactionId { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }
}
