/*
 * Reads and updates AggAMSTransaction rows, which match AMS transactions through TxnId and not
 * through a row id. A search totals them per merchant. An aggregator's sub-merchant rows that are
 * not withdrawals and not yet linked are listed. Batch or merchant updates then mark them settled
 * or set WithdrawalAMSId to the AMS transaction that pays them.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using Common.Message.TransactionMessages;
using System.Data;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AggAMSTransactionsDBHelper
    {
        public static AggAMSTransaction GetAggAMSTransactionByTxnId(long txnId)
        {
            // Several rows can share a TxnId; the one with the highest AMSTransactionId is
            // returned.
            return DataAccess.QueryFirst<AggAMSTransaction>("SELECT * FROM \"AggAMSTransaction\" WHERE \"TxnId\" = @txnId ORDER BY \"AMSTransactionId\" DESC LIMIT 1", new { txnId });
        }

        /// <summary>
        /// Inserts a new aggregator AMS transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static int SaveAggAMSTransaction(AggAMSTransaction transaction)
        {
            return (int)DataAccess.Save(transaction, "AMSTransactionId");
        }
        public static List<SearchAggAMSTransactionResult> AggAMSTransactionSearch(SearchAggAMSTransactionReq requestParameter)
        {
            // Returns one row per merchant. The window sums over the grouped sums put grand totals
            // on each row, and TotalTransactionCount counts merchants, not transactions. A
            // MerchantRefID of 0 selects every merchant; otherwise it selects the merchant and its
            // children. Withdrawal net amounts go to TotalWithdrawalAmount, and the others go to
            // both RemainingAmount and WithdrawalAmount.
            return DataAccess.Query<SearchAggAMSTransactionResult>("SELECT a.\"MerchantRefID\", MAX(m.\"MerchantId\")::text AS \"MerchantID\", MAX(m.\"MerchantName\") AS \"MerchantName\", " +
                "SUM(a.\"Amount\") AS \"TotalAmount\", SUM(a.\"NetAmount\") AS \"TotalNetAmount\", SUM(a.\"MDRCalcValue\") AS \"MerchnatMDR\", SUM(a.\"AcqFees\") AS \"BankMDR\", " +
                "COALESCE(SUM(a.\"ConsumerAmount\"), 0) AS \"TotalConsumerAmount\", SUM(CASE WHEN a.\"IsWithdrawal\" THEN a.\"NetAmount\" ELSE 0 END) AS \"TotalWithdrawalAmount\", " +
                "SUM(CASE WHEN a.\"IsWithdrawal\" THEN 0 ELSE a.\"NetAmount\" END) AS \"RemainingAmount\", SUM(CASE WHEN a.\"IsWithdrawal\" THEN 0 ELSE a.\"NetAmount\" END) AS \"WithdrawalAmount\", " +
                "(COUNT(*) OVER ())::int AS \"TotalTransactionCount\", SUM(SUM(a.\"Amount\")) OVER () AS \"TotalTransactionAmount\", SUM(SUM(a.\"NetAmount\")) OVER () AS \"TotalTransactionNetAmount\" " +
                "FROM \"AggAMSTransaction\" a JOIN \"Merchant\" m ON m.\"MerchantRefId\" = a.\"MerchantRefID\" " +
                "WHERE (@BankId::bigint IS NULL OR m.\"BankId\" = @BankId::bigint) AND (@MerchantRefID = 0 OR m.\"MerchantParentId\" = @MerchantRefID OR a.\"MerchantRefID\" = @MerchantRefID) " +
                "GROUP BY a.\"MerchantRefID\" ORDER BY a.\"MerchantRefID\"", new { requestParameter.BankId, requestParameter.MerchantRefID });
        }

        public static List<AggAMSTransaction> GetAggAMSWithdrwalTransaction(long? aggregatorId)
        {
            // Selects only rows whose merchant's parent is the aggregator, that are not
            // withdrawals themselves and are not yet linked to one; a null aggregatorId matches
            // nothing. CurrencyID comes from the linked Transaction and is null when there is
            // none.
            return DataAccess.Query<AggAMSTransaction>("SELECT a.*, t.\"CurrencyId\" AS \"CurrencyID\" FROM \"AggAMSTransaction\" a JOIN \"Merchant\" m ON m.\"MerchantRefId\" = a.\"MerchantRefID\" LEFT JOIN \"Transaction\" t ON t.\"ID\" = a.\"TxnId\" " +
                "WHERE m.\"MerchantParentId\" = @aggregatorId AND NOT a.\"IsWithdrawal\" AND a.\"WithdrawalAMSId\" IS NULL ORDER BY a.\"AMSTransactionId\"", new { aggregatorId });
        }

        public static void UpdateAggAMSTransactionListByBatchId(long batchId, bool isSettle, bool isSuspect)
        {
            // Rows are matched through the batch's AMS transactions by TxnId; IsSettled is OR-ed,
            // so it never goes back to false.
            DataAccess.Execute("UPDATE \"AggAMSTransaction\" g SET \"IsSettled\" = g.\"IsSettled\" OR @isSettle, \"UpdateDateTime\" = now() FROM \"ApprovalBatchDetail\" d JOIN \"AMSTransactions\" a ON a.\"AMSTransactionId\" = d.\"AMSTransactionId\" " +
                "WHERE d.\"BatchId\" = @batchId AND g.\"TxnId\" = a.\"TxnId\"", new { batchId, isSettle });
        }

        /// <summary>
        /// The batch's aggregator transactions point at the withdrawal of the batch it was split from (its parent's AMS id)
        /// </summary>
        public static void UpdateAggAMSTransactionWithdrawalAMSId(long batchId)
        {
            // WithdrawalAMSId is set to the parent batch's AMSId; a batch with no ParentId joins
            // nothing, so no rows change.
            DataAccess.Execute("UPDATE \"AggAMSTransaction\" g SET \"WithdrawalAMSId\" = p.\"AMSId\" FROM \"ApprovalBatchDetail\" d " +
                "JOIN \"AMSTransactions\" a ON a.\"AMSTransactionId\" = d.\"AMSTransactionId\" JOIN \"ApprovalBatch\" b ON b.\"ID\" = d.\"BatchId\" " +
                "JOIN \"ApprovalBatch\" p ON p.\"ID\" = b.\"ParentId\" WHERE d.\"BatchId\" = @batchId AND g.\"TxnId\" = a.\"TxnId\"", new { batchId });
        }

        /// <summary>
        /// The DataTable needs an ID column of long values; Field&lt;long&gt; throws on a null or
        /// differently typed cell.
        /// </summary>
        public static void UpdateAggAMSTransactionWithdrawalAMSIdByMerchantRefId(DataTable txnIdsDT, int merchantRefId)
        {
            // the merchant's last withdrawal is the AMS transaction that paid these aggregator transactions
            var txnIds = txnIdsDT.AsEnumerable().Select(r => r.Field<long>("ID")).ToList();
            // MAX picks the merchant's highest withdrawal id; with no withdrawal the subquery is
            // null and the matched rows' WithdrawalAMSId becomes null, and an empty ID list
            // updates nothing.
            DataAccess.Execute("UPDATE \"AggAMSTransaction\" SET \"WithdrawalAMSId\" = (SELECT MAX(\"AMSTransactionId\") FROM \"AMSTransactions\" WHERE \"MerchantRefID\" = @merchantRefId AND \"IsWithdrawal\") " +
                "WHERE \"TxnId\" = ANY(@txnIds)", new { merchantRefId, txnIds });
        }

    }
}
