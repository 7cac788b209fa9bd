/*
 * Looks up one merchant settlement by its id, with every column, as a single query through
 * DataAccess.QueryFirst.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantSettlementDBHelper
    {
        public static MerchantSettlement GetMerchantSettlement(long id)
        {
            return DataAccess.QueryFirst<MerchantSettlement>("SELECT * FROM \"MerchantSettlement\" WHERE \"Id\" = @id", new { id });
        }
    }
}
