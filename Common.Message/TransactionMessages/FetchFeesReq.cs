/*
 * Request filtering fees by optional bank, Id and TypeId, with an IsSystem flag that defaults to
 * false.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchFeesReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int? Id { get; set; }
        public bool IsSystem { get; set; }
        public int? TypeId { get; set; }
    }
}
