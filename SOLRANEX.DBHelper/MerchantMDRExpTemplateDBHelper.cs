using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantMDRExpTemplateDBHelper
    {
        /// <summary>
        /// The settlement's exceptional rate templates, of one terminal type where one is given (0: all, the current version)
        /// </summary>
        public static List<MerchantMDRExpTemplate> GetMerchantMDRExpTemplateByMerchantSettlementId(long merchantSettlementId, int terminalTypeId)
        {
            return DataAccess.Query<MerchantMDRExpTemplate>("SELECT * FROM \"MerchantMDRExpTemplate\" WHERE \"MerchantSettlementId\" = @merchantSettlementId AND (@terminalTypeId = 0 OR \"TerminalTypeId\" = @terminalTypeId) ORDER BY \"Id\"", new { merchantSettlementId, terminalTypeId });
        }
    }
}
