using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AggAMSTransactionsDBHelper
    {
        public static AggAMSTransaction GetAggAMSTransactionByTxnId(long txnId)
        {
            return DataAccess.QueryFirst<AggAMSTransaction>("SELECT * FROM \"AggAMSTransaction\" WHERE \"TxnId\" = @txnId ORDER BY \"AMSTransactionId\" DESC LIMIT 1", new { txnId });
        }

        /// <summary>
        /// Inserts a new aggregator AMS transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static int SaveAggAMSTransaction(AggAMSTransaction transaction)
        {
            return (int)DataAccess.Save(transaction, "AMSTransactionId");
        }
    }
}
