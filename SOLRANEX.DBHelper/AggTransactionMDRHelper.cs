/*
 * Inserts one AggTransactionMDR row through DataAccess, with Id as its key column.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AggTransactionMDRHelper
    {
        public static void SaveTransactionMDR(AggTransactionMDR entity)
        {
            DataAccess.Insert(entity, "Id");
        }
    }
}
