/*
 * Inserts a transaction fee row with Id as the key, returning what DataAccess.Insert gives.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionFeeDBHelper
    {
        public static long SaveTransactionFee(TransactionFee transactionFee)
        {
            return DataAccess.Insert(transactionFee, "Id");
        }
    }
}
