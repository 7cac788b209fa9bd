/*
 * Request with a nullable MerchantRefId and TerminalId, so null stays distinct from 0 for both.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchSettlementReq : TransformRequestBase
    {
        public int? MerchantRefId { get; set; }
        public int? TerminalId { get; set; }
    }
}
