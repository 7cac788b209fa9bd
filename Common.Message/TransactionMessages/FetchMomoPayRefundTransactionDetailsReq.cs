/*
 * Request filtering refund transaction details by optional master transaction, merchant, terminal
 * or transaction id, with DisplayStart and DisplayLength ints that default to 0.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchMomoPayRefundTransactionDetailsReq : TransformRequestBase
    {
        public int DisplayLength { get; set; }
        public int DisplayStart { get; set; }
        public long? MasterTransactionId { get; set; }
        public long? MerchantId { get; set; }
        public long? TerminalId { get; set; }
        public long? TransactionId { get; set; }
    }
}
