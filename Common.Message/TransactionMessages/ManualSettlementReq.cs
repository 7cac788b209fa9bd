/*
 * Request carrying an int ApprovalStatus, the batch ids as one string, and a RejectReason text.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class ManualSettlementReq : TransformRequestBase
    {
        public int ApprovalStatus { get; set; }
        public string BatchIdsList { get; set; }
        public string RejectReason { get; set; }
    }
}
