using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class NPSTransactionDetailsDBHelper
    {
        /// <summary>
        /// The latest NPS details kept for the transaction with the given id
        /// </summary>
        public static NPSTransactionDetails GetNPSTransactionDetailsTransactionId(long transactionId)
        {
            return DataAccess.QueryFirst<NPSTransactionDetails>("SELECT * FROM \"NPSTransactionDetails\" WHERE \"TransactionId\" = @transactionId ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }

        /// <summary>
        /// Inserts the NPS details of a transaction, or updates the row with the given id
        /// </summary>
        public static void SaveNPSTransactionDetails(NPSTransactionDetails details)
        {
            details.Id = DataAccess.Save(details, "Id");
        }
    }
}
