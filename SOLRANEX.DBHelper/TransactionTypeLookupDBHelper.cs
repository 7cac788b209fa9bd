/*
 * Lists every transaction type row, ordered by TransactionTypeId so that callers get a stable
 * order on each call.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TransactionTypeLookupDBHelper
    {
        public static List<TransactionTypes> GetTransactionTypes()
        {
            return DataAccess.Query<TransactionTypes>("SELECT * FROM \"TransactionTypes\" ORDER BY \"TransactionTypeId\"");
        }

    }
}
