/*
 * Response to a P2M mVisa refund, carrying the external transaction id of the refund.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.EBCMessages
{
    public class P2MRefundmVisaRes : TransformResponseBase
    {
        public string ExternalTxnId { get; set; }
    }
}
