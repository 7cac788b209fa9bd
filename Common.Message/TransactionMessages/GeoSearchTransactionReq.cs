/*
 * Request whose only field is an optional BankId, which is null when not set.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class GeoSearchTransactionReq : TransformRequestBase
    {
        public long? BankId { get; set; }
    }
}
