using Common.DbPropertyLayer;
using Common.Message.MerchantMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankMDRExceptionalDBHelper
    {
        /// <summary>
        /// The exceptional rates of a bank's MDR template (kept as the MDR rows are, under the template's id)
        /// </summary>
        public static List<MerchantMDRExceptionalVM> GetMerchantMDRExceptionalByBankMDRTemplateId(long bankMDRTemplateId)
        {
            return MerchantMDRExceptionalDBHelper.GetAllMerchantMDRExceptionalByMerchantSettlementId(bankMDRTemplateId, null);
        }
        /// <summary>
        /// The exceptional rates of a bank's MDR template, each with the template rule it belongs to
        /// </summary>
        public static List<BankMDRExceptional> GetBankMDRExceptionalByBankMDRTemplateId(int bankMDRTemplateId, long bankId)
        {
            return DataAccess.Query<BankMDRExceptional>("SELECT e.*, e.\"MerchantMDRExpTemplateId\" AS \"MDRTemplateId\" FROM \"MerchantMDRExceptional\" e JOIN \"MerchantMDRExpTemplate\" t ON t.\"Id\" = e.\"MerchantMDRExpTemplateId\" " +
                "WHERE t.\"MerchantSettlementId\" = @bankMDRTemplateId AND NOT e.\"IsDeleted\" ORDER BY e.\"Id\"", new { bankMDRTemplateId });
        }

    }
}
