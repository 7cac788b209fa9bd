/*
 * Reads and saves a merchant's data rows. These rows link to the merchant through MerchantId, not
 * through the reference id that callers pass.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MerchantDataDBHelper
    {
        public static MerchantData GetMerchantDataByMerchantRefId(int merchantRefId)
        {
            // When a merchant has several data rows, only the one with the highest Id is returned.
            return DataAccess.QueryFirst<MerchantData>("SELECT d.* FROM \"MerchantData\" d JOIN \"Merchant\" m ON m.\"MerchantId\" = d.\"MerchantID\" WHERE m.\"MerchantRefId\" = @merchantRefId ORDER BY d.\"Id\" DESC LIMIT 1", new { merchantRefId });
        }

        public static long SaveMerchantData(MerchantData merchantData)
        {
            return DataAccess.Save(merchantData, "Id");
        }

    }
}
