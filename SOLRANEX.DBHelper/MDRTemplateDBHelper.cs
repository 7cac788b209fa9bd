using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MDRTemplateDBHelper
    {
        /// <summary>
        /// A bank's MDR template as a merchant's discount-rate rows: its rules (MDRTemplate), each of the template's terminal type
        /// </summary>
        public static List<MerchantMDRExpTemplate> GetMerchantMDRTemplateByBankMDRTemplateId(long bankMDRTemplateId)
        {
            return DataAccess.Query<MerchantMDRExpTemplate>("SELECT r.\"Id\", r.\"ChanelId\", r.\"RuleOrder\", t.\"TerminalTypeId\", r.\"IsAmountRule\", r.\"IsBinRule\", r.\"IsInstallment\", " +
                "r.\"IsMCCRule\", r.\"IsMIDRule\", r.\"IsSeasonalRule\" FROM \"MDRTemplate\" r JOIN \"BankMDRTemplate\" t ON t.\"Id\" = r.\"BankMDRTemplateId\" " +
                "WHERE r.\"BankMDRTemplateId\" = @bankMDRTemplateId ORDER BY r.\"Id\"", new { bankMDRTemplateId });
        }
        public static List<MerchantMDRExpTemplate> GetMDRTemplateSelectByBankMDRTemplateId(int bankMDRTemplateId, long bankId)
        {
            return GetMerchantMDRTemplateByBankMDRTemplateId(bankMDRTemplateId);
        }

        /// <summary>
        /// The rules of a bank's MDR template
        /// </summary>
        public static List<MDRTemplate> GetMDRTemplatesByBankMDRTemplateId(long bankMDRTemplateId)
        {
            return DataAccess.Query<MDRTemplate>("SELECT * FROM \"MDRTemplate\" WHERE \"BankMDRTemplateId\" = @bankMDRTemplateId ORDER BY \"Id\"", new { bankMDRTemplateId });
        }

        /// <summary>
        /// Adds the rule, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveMDRTemplate(MDRTemplate mdrTemplate)
        {
            return mdrTemplate.Id = DataAccess.Save(mdrTemplate, "Id");
        }

        /// <summary>
        /// Removes the rules of a bank's MDR template but those kept
        /// </summary>
        public static void DeleteMDRTemplates(long bankMDRTemplateId, long[] keptIds)
        {
            DataAccess.Execute("DELETE FROM \"MDRTemplate\" WHERE \"BankMDRTemplateId\" = @bankMDRTemplateId AND NOT (\"Id\" = ANY(@keptIds))", new { bankMDRTemplateId, keptIds });
        }

    }
}
