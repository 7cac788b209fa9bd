/*
 * Request message with a required long BankId, nullable merchant, aggregator and terminal node ids
 * that may be left null, and IsMerchant and IsSetmVisaBinRange flags.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class MVisaBinMerchantReq : TransformRequestBase
    {
        public int? AggregatorMerchantRefId { get; set; }
        public long BankId { get; set; }
        public bool IsMerchant { get; set; }
        public bool IsSetmVisaBinRange { get; set; }
        public int? MerchantRefId { get; set; }
        public long? TerminalNodeId { get; set; }
    }
}
