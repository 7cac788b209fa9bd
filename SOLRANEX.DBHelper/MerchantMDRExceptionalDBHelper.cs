using Common.Message.MerchantMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MerchantMDRExceptionalDBHelper
    {
        /// <summary>
        /// Marks the exceptional rates of a settlement's MDR templates deleted
        /// </summary>
        public static void DeleteMerchantMDRExceptional(long merchantSettlementId)
        {
            DataAccess.Execute("UPDATE \"MerchantMDRExceptional\" e SET \"IsDeleted\" = true FROM \"MerchantMDRExpTemplate\" t " +
                "WHERE t.\"Id\" = e.\"MerchantMDRExpTemplateId\" AND t.\"MerchantSettlementId\" = @merchantSettlementId", new { merchantSettlementId });
        }

        /// <summary>
        /// The exceptional rates (not deleted) of a settlement's MDR templates, of one terminal type where one is given
        /// </summary>
        public static List<MerchantMDRExceptionalVM> GetAllMerchantMDRExceptionalByMerchantSettlementId(long merchantSettlementId, int? terminalTypeId)
        {
            return DataAccess.Query<MerchantMDRExceptionalVM>("SELECT e.* FROM \"MerchantMDRExceptional\" e JOIN \"MerchantMDRExpTemplate\" t ON t.\"Id\" = e.\"MerchantMDRExpTemplateId\" " +
                "WHERE t.\"MerchantSettlementId\" = @merchantSettlementId AND NOT e.\"IsDeleted\" AND (@terminalTypeId::int IS NULL OR e.\"TerminalTypeId\" = @terminalTypeId::int) ORDER BY e.\"Id\"",
                new { merchantSettlementId, terminalTypeId });
        }

    }
}
