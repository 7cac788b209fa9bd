using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionDetailsDBHelper
    {
        /// <summary>
        /// Inserts the transaction's details, or updates the row with the given id
        /// </summary>
        public static void Save(TransactionDetails transactionDetails)
        {
            transactionDetails.Id = DataAccess.Save(transactionDetails, "Id");
        }
        public static TransactionDetails GetTransactionDetails(long transactionId)
        {
            return DataAccess.QueryFirst<TransactionDetails>("SELECT * FROM \"TransactionDetails\" WHERE \"TransactionId\" = @transactionId ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }

    }
}
