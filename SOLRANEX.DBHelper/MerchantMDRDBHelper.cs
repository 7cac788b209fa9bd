using System;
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
        /// <summary>
        /// The MDR rows of the merchant's (an aggregator's) settlement
        /// </summary>
        public static List<MerchantMDR> GetMerchantMDRByAggregatorId(int merchantRefId)
        {
            return DataAccess.Query<MerchantMDR>("SELECT r.* FROM \"MerchantMDR\" r JOIN \"Merchant\" m ON m.\"SettlementId\" = r.\"MerchantSettlementId\" WHERE m.\"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }

    }
}
