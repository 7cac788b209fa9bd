using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankMDRExceptionalDBHelper
    {
        /// <summary>
        /// The exceptional rates (not deleted) of a bank's MDR template, each under its rule (MerchantMDRExpTemplateId = the MDRTemplate's id)
        /// </summary>
        public static List<MerchantMDRExceptionalVM> GetMerchantMDRExceptionalByBankMDRTemplateId(long bankMDRTemplateId)
        {
            return DataAccess.Query<MerchantMDRExceptionalVM>("SELECT e.* FROM \"BankMDRExceptional\" e JOIN \"MDRTemplate\" r ON r.\"Id\" = e.\"MDRTemplateId\" " +
                "WHERE r.\"BankMDRTemplateId\" = @bankMDRTemplateId AND NOT e.\"IsDeleted\" ORDER BY e.\"Id\"", new { bankMDRTemplateId });
        }
        /// <summary>
        /// The exceptional rates (not deleted) of a bank's MDR template, each with the template rule it belongs to
        /// </summary>
        public static List<BankMDRExceptional> GetBankMDRExceptionalByBankMDRTemplateId(int bankMDRTemplateId, long bankId)
        {
            return DataAccess.Query<BankMDRExceptional>("SELECT e.* FROM \"BankMDRExceptional\" e JOIN \"MDRTemplate\" r ON r.\"Id\" = e.\"MDRTemplateId\" " +
                "JOIN \"BankMDRTemplate\" t ON t.\"Id\" = r.\"BankMDRTemplateId\" WHERE t.\"Id\" = @bankMDRTemplateId AND t.\"BankId\" = @bankId AND NOT e.\"IsDeleted\" ORDER BY e.\"Id\"",
                new { bankMDRTemplateId, bankId });
        }

        /// <summary>
        /// Adds the exceptional rate, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBankMDRExceptional(BankMDRExceptional bankMDRExceptional)
        {
            return bankMDRExceptional.Id = DataAccess.Save(bankMDRExceptional, "Id");
        }

        /// <summary>
        /// Marks the exceptional rates of a bank's MDR template deleted but those kept
        /// </summary>
        public static void DeleteBankMDRExceptional(long bankMDRTemplateId, long[] keptIds)
        {
            DataAccess.Execute("UPDATE \"BankMDRExceptional\" e SET \"IsDeleted\" = true FROM \"MDRTemplate\" r " +
                "WHERE r.\"Id\" = e.\"MDRTemplateId\" AND r.\"BankMDRTemplateId\" = @bankMDRTemplateId AND NOT (e.\"Id\" = ANY(@keptIds))", new { bankMDRTemplateId, keptIds });
        }

    }
}
