using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionDBHelper
    {
        public static TransactionData GetTransaction(long txnId)
        {
            return DataAccess.QueryFirst<TransactionData>("SELECT * FROM \"Transaction\" WHERE \"ID\" = @txnId", new { txnId });
        }

        /// <summary>
        /// The amount already refunded of a transaction: the sum of the refunds that name it as their original
        /// </summary>
        public static decimal GetTotalAmountRefundForTransaction(long originalTxnId)
        {
            return DataAccess.QueryFirst<decimal>("SELECT COALESCE(SUM(\"Amount\"), 0) FROM \"Transaction\" WHERE \"OriginalTxnId\" = @originalTxnId AND \"IsRefund\"", new { originalTxnId });
        }

        public static TransactionMDRInformation GetTransactionMDRInformation(long txnId, int? aggregatorId)
        {
            return DataAccess.QueryFirst<TransactionMDRInformation>(
                "SELECT * FROM \"TransactionMDRInformation\" WHERE \"TxnId\" = @txnId AND (\"AggregatorId\" = @aggregatorId OR (@aggregatorId IS NULL AND \"AggregatorId\" IS NULL))",
                new { txnId, aggregatorId });
        }

        /// <summary>
        /// Inserts a new transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static long SaveTransaction(Transaction transaction)
        {
            return DataAccess.Save(transaction, "ID");
        }
        /// <summary>
        /// The transactions stored under an external receipt number (the reference a host or wallet gave them)
        /// </summary>
        public static List<Transaction> GetTransactionsByExternalReceiptNumber(string externalReceiptNo)
        {
            return DataAccess.Query<Transaction>("SELECT * FROM \"Transaction\" WHERE \"ExternalReceiptNo\" = @externalReceiptNo ORDER BY \"ID\"", new { externalReceiptNo });
        }

        public static void UpdateTransactionReportedState(long txnId, int reported)
        {
            DataAccess.Execute("UPDATE \"Transaction\" SET \"Reported\" = @reported WHERE \"ID\" = @txnId", new { txnId, reported });
        }
    }
}
