/*
 * Response listing Bank records for that request; null unless filled.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.BankMessages
{
    public class FetchAllBankWithDtfResponse : TransformResponseBase
    {
        public List<Bank> Banks { get; set; }
    }
}
