using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantMDRExpTemplateDBHelper
    {
        /// <summary>
        /// The settlement's exceptional rates of the version status asked
        /// </summary>
        public static List<MerchantMDRExpTemplate> GetMerchantMDRExpTemplateByMerchantSettlementId(long merchantSettlementId, int versionStatus)
        {
            return DataAccess.Query<MerchantMDRExpTemplate>("SELECT * FROM \"MerchantMDRExpTemplate\" WHERE \"MerchantSettlementId\" = @merchantSettlementId AND \"VersionStatus\" = @versionStatus ORDER BY \"Id\"", new { merchantSettlementId, versionStatus });
        }
    }
}
