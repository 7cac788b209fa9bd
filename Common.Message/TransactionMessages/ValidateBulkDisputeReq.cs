/*
 * Request carrying a file's name and path, a Dispute string, a Count and a BankId. Count and
 * BankId are non-nullable ints that default to 0.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class ValidateBulkDisputeReq : TransformRequestBase
    {
        public int BankId { get; set; }
        public int Count { get; set; }
        public string Dispute { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}
