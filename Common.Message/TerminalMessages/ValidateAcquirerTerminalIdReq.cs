/*
 * Request naming an AcquirerTerminalId within a bank and a node; BankId and NodeId are
 * non-nullable longs, so unset values arrive as 0.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class ValidateAcquirerTerminalIdReq : TransformRequestBase
    {
        public string AcquirerTerminalId { get; set; }
        public long BankId { get; set; }
        public long NodeId { get; set; }
    }
}
