using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class mVisaTransactionDBHelper
    {
        /// <summary>
        /// The latest mVisa transaction with the given retrieval reference number
        /// </summary>
        public static mVisaTransaction GetmVisaTransactionByReferenceNumber(string referenceNumber)
        {
            return DataAccess.QueryFirst<mVisaTransaction>("SELECT * FROM \"mVisaTransaction\" WHERE \"ReferenceNumber\" = @referenceNumber ORDER BY \"Id\" DESC LIMIT 1", new { referenceNumber });
        }

        public static mVisaTransaction GetmVisaTransaction(long id)
        {
            return DataAccess.QueryFirst<mVisaTransaction>("SELECT * FROM \"mVisaTransaction\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The mVisa details of the platform transaction with the given id
        /// </summary>
        public static mVisaTransaction GetmVisaTransactionByTransactionId(long transactionId)
        {
            return DataAccess.QueryFirst<mVisaTransaction>("SELECT * FROM \"mVisaTransaction\" WHERE \"TransactionId\" = @transactionId ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }

        /// <summary>
        /// Inserts a new mVisa transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static long SavemVisaTransaction(mVisaTransaction mVisaTransaction)
        {
            return mVisaTransaction.Id = DataAccess.Save(mVisaTransaction, "Id");
        }
    }
}
