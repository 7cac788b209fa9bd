/*
 * Request to save a bank MDR template in one call, together with lists of MDRTemplate rows and
 * BankMDRExceptional entries.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.BankMessages
{
    public class SaveBankMDRTemplateReq : TransformRequestBase
    {
        public BankMDRTemplate BankMDRTemplate { get; set; }
        public List<MDRTemplate> MDRTemplate { get; set; }
        public List<BankMDRExceptional> BankMDRExceptional { get; set; }
    }
}
