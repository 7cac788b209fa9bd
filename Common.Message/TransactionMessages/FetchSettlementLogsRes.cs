/*
 * Response that stands on its own rather than on TransformResponseBase, with its own Success flag
 * and Message plus two log strings.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchSettlementLogsRes
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        public string RegisterationLogs { get; set; }
        public string TransactionLogs { get; set; }
    }
}
