/*
 * Request to void an authorization, which names it by transaction id, network reference and
 * decimal terminal id.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.Framework.core
{
    public class VoidAuthTransactionBaseReq : RequestBase
    {
        public string NetworkReference { get; set; }
        public decimal? TerminalId { get; set; }
        public int TransactionId { get; set; }
    }
}
