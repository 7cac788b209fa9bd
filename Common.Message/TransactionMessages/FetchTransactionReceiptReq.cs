/*
 * Request naming a transaction by TransId, with a flag that is false by default for the remaining
 * refund amount.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchTransactionReceiptReq : TransformRequestBase
    {
        public bool ShowRemainingRefundAmount { get; set; }
        public long TransId { get; set; }
    }
}
