/*
 * Reads one transaction limit by its Id, taking the first row the query returns.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionLimitDBHelper
    {
        public static TransactionLimit GetTransactionLimit(int id)
        {
            return DataAccess.QueryFirst<TransactionLimit>("SELECT * FROM \"TransactionLimit\" WHERE \"Id\" = @id", new { id });
        }
    }
}
