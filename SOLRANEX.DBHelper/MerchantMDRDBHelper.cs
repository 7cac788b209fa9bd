using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantMDRDBHelper
    {
        /// <summary>
        /// The settlement's rates of the version status asked
        /// </summary>
        public static List<MerchantMDR> GetMerchantMDRByMerchantSettlementId(long merchantSettlementId, int versionStatus)
        {
            return DataAccess.Query<MerchantMDR>("SELECT * FROM \"MerchantMDR\" WHERE \"MerchantSettlementId\" = @merchantSettlementId AND \"VersionStatus\" = @versionStatus ORDER BY \"Id\"", new { merchantSettlementId, versionStatus });
        }
    }
}
