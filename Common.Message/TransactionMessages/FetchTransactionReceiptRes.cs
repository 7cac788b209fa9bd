/*
 * Response carrying a TransactionReceipt with its message format string, type name,
 * DecimalFraction, an int RefundButton, and a RemainingRefundAmount decimal that defaults to 0
 * when not filled.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchTransactionReceiptRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public string MessageFormat { get; set; }
        public TransactionReceipt Receipt { get; set; }
        public int RefundButton { get; set; }
        public decimal RemainingRefundAmount { get; set; }
        public string TransactionTypeName { get; set; }
    }
}
