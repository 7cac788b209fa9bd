/*
 * Reads one transaction method row by its Id column and returns the first match QueryFirst maps.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TransactionMethodDBHelper
    {
        public static TransactionMethod GetTransactionMethod(long id)
        {
            return DataAccess.QueryFirst<TransactionMethod>("SELECT * FROM \"TransactionMethod\" WHERE \"Id\" = @id", new { id });
        }

    }
}
