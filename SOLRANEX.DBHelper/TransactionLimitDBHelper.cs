using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionLimitDBHelper
    {
        /// <summary>
        /// The most a transaction of the limit may be
        /// </summary>
        public static decimal? GetTransactionLimit(int id)
        {
            return DataAccess.QueryFirst<decimal?>("SELECT \"MaxTransactionAmount\" FROM \"TransactionLimit\" WHERE \"Id\" = @id", new { id });
        }
    }
}
