/*
 * Fetches a single AggregatorAccount by its Id through one parameterised DataAccess query and
 * returns the mapped row directly.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AggregatorAccountDBHelper
    {
        public static AggregatorAccount GetAggregatorAccount(long id)
        {
            return DataAccess.QueryFirst<AggregatorAccount>("SELECT * FROM \"AggregatorAccount\" WHERE \"Id\" = @id", new { id });
        }
    }
}
