/*
 * Response to a refund with DecimalFraction, an external transaction id, a pipeline-approval lock
 * flag, and receiver account name, number and scheme strings.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class RefundTransactionRes : TransformResponseBase
    {
        public int DecimalFraction { get; set; }
        public string ExternalTxnId { get; set; }
        public bool IsLockForPipelineApproval { get; set; }
        public string ReceiverAccountName { get; set; }
        public string ReceiverAccountNumber { get; set; }
        public string ReceiverScheme { get; set; }
    }
}
