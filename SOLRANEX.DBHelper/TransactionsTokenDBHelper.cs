using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionsTokenDBHelper
    {
        /// <summary>
        /// The latest card token kept for the transaction with the given id
        /// </summary>
        public static TransactionsToken GetTransactionsToken(long originalTrxnId)
        {
            return DataAccess.QueryFirst<TransactionsToken>("SELECT * FROM \"TransactionsToken\" WHERE \"OriginalTrxnId\" = @originalTrxnId ORDER BY \"Id\" DESC LIMIT 1", new { originalTrxnId });
        }

        /// <summary>
        /// Inserts a new token row, or updates the one with the given id
        /// </summary>
        public static void SaveTransactionsToken(TransactionsToken transactionsToken)
        {
            transactionsToken.Id = DataAccess.Save(transactionsToken, "Id");
        }
    }
}
