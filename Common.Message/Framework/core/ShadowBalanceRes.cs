/*
 * Response to a shadow balance check that reports whether it passed, an MW action code and
 * message, a transaction limit status, CurrentRunningCR with its count held as a string, and
 * CurrentRunningDR.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class ShadowBalanceRes : TransformResponseBase
    {
        public bool IsValid { get; set; }
        public string MWActionCode { get; set; }
        public string MWMessage { get; set; }
        public int TransactionLimitStatus { get; set; }
        public decimal CurrentRunningCR { get; set; }
        public string CurrentRunningCRCount { get; set; }
        public decimal CurrentRunningDR { get; set; }
    }
}
