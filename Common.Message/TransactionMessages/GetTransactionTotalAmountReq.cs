/*
 * Request for a transaction total by BankId and StartDate with an IsSystem flag; all three fields
 * are non-nullable.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class GetTransactionTotalAmountReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public bool IsSystem { get; set; }
        public DateTime StartDate { get; set; }
    }
}
