/*
 * Result of a bank MDR template search: templates found plus a separate TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.BankMessages
{
    public class SearchBankMDRTemplateRes : TransformResponseBase
    {
        public List<BankMDRTemplate> BankMDRTemplates { get; set; }
        public int TotalCount { get; set; }
    }
}
