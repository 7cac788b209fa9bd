/*
 * Result of a bank search: Bank records found plus a separate TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.BankMessages
{
    public class SearchBankRes : TransformResponseBase
    {
        public List<Bank> Banks { get; set; }
        public int TotalCount { get; set; }
    }
}
