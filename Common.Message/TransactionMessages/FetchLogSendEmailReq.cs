/*
 * Request pairing an email string with an optional transaction id.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchLogSendEmailReq : TransformRequestBase
    {
        public string Email { get; set; }
        public long? TxnId { get; set; }
    }
}
