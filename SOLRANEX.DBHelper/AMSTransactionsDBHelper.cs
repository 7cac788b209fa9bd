using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AMSTransactionsDBHelper
    {
        public static AMSTransactions GetAMSTransactionByTxnId(long txnId)
        {
            return DataAccess.QueryFirst<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"TxnId\" = @txnId ORDER BY \"AMSTransactionId\" DESC LIMIT 1", new { txnId });
        }

        /// <summary>
        /// Inserts a new AMS transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static int SaveAMSTransaction(AMSTransactions data)
        {
            return (int)DataAccess.Save(data, "AMSTransactionId");
        }
    }
}
