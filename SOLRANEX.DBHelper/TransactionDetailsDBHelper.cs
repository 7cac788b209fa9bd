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
    }
}
