/*
 * Response returning registration and transaction logs as strings together with a Scheme string,
 * built on TransformResponseBase.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchWalletSettlementRes : TransformResponseBase
    {
        public string RegisterationLogs { get; set; }
        public string Scheme { get; set; }
        public string TransactionLogs { get; set; }
    }
}
