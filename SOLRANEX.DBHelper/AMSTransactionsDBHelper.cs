/*
 * Queries and updates AMS transaction rows: lookups by transaction or row id, saves, batch-driven
 * settle and suspect flags, a per-merchant unsettled total, and three searches that share one
 * filtered query. Each search appends its own filters and ordering to AMSSearch and binds the
 * request object as the parameter source, so the request's property names must match the query's
 * placeholders.
 */
using System;
using System.Collections.Generic;
using Common.Message.TransactionMessages;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AMSTransactionsDBHelper
    {
        public static AMSTransactions GetAMSTransactionByTxnId(long txnId)
        {
            // A transaction id can have several AMS rows; the one with the highest
            // AMSTransactionId is returned.
            return DataAccess.QueryFirst<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"TxnId\" = @txnId ORDER BY \"AMSTransactionId\" DESC LIMIT 1", new { txnId });
        }

        /// <summary>
        /// Inserts a new AMS transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static int SaveAMSTransaction(AMSTransactions data)
        {
            return (int)DataAccess.Save(data, "AMSTransactionId");
        }
        /// <summary>
        /// Each filter is skipped when its parameter is null (or 0 for TransactionTypeId), so an
        /// empty request matches every row; with AggregatorSubMerchant set, a merchant also matches
        /// its child merchants, and both dates are inclusive. The window columns TotalCount,
        /// TotalAmount and TotalNetAmount are computed before OFFSET and LIMIT, so they cover all
        /// matches on every page. MerchantBalance reads the AMSBalance row, 0 when there is none;
        /// MerchantAllBalance sums all the merchant's net amounts, settled or not.
        /// </summary>
        private const string AMSSearch = "SELECT a.*, a.\"CreateDateTime\" AS \"TrxnDate\", a.\"TransactionTypeId\" AS \"TransactionTypeID\", tt.\"DisplayName\" AS \"TransactionType\", " +
            "m.\"MerchantId\"::text AS \"MerchantID\", m.\"MerchantName\", a.\"MerchantRefID\"::text AS \"MerchantRefID\", t.\"CurrencyId\" AS \"CurrencyID\", t.\"URN\", c.\"DecimalPlace\", " +
            "COUNT(*) OVER ()::int AS \"TotalCount\", SUM(a.\"Amount\") OVER () AS \"TotalAmount\", SUM(a.\"NetAmount\") OVER () AS \"TotalNetAmount\", " +
            "COALESCE((SELECT b.\"Balance\" FROM \"AMSBalance\" b WHERE b.\"MerchantRefID\" = @MerchantRefID), 0) AS \"MerchantBalance\", " +
            "COALESCE((SELECT SUM(x.\"NetAmount\") FROM \"AMSTransactions\" x WHERE x.\"MerchantRefID\" = @MerchantRefID), 0) AS \"MerchantAllBalance\" " +
            "FROM \"AMSTransactions\" a JOIN \"Merchant\" m ON m.\"MerchantRefId\" = a.\"MerchantRefID\" LEFT JOIN \"Transaction\" t ON t.\"ID\" = a.\"TxnId\" " +
            "LEFT JOIN \"TransactionTypes\" tt ON tt.\"TransactionTypeId\" = a.\"TransactionTypeId\" LEFT JOIN \"Currency\" c ON c.\"Id\" = t.\"CurrencyId\" " +
            "WHERE (@BankId::bigint IS NULL OR m.\"BankId\" = @BankId::bigint) AND (@MerchantRefID::int IS NULL OR a.\"MerchantRefID\" = @MerchantRefID::int " +
            "OR (@AggregatorSubMerchant AND m.\"MerchantParentId\" = @MerchantRefID::int)) AND (NOT @MerchantIsSVA OR m.\"IsSVAAccount\") " +
            "AND (@startDate::timestamp IS NULL OR a.\"CreateDateTime\" >= @startDate::timestamp) AND (@endDate::timestamp IS NULL OR a.\"CreateDateTime\" <= @endDate::timestamp) " +
            "AND (@TransactionTypeId = 0 OR a.\"TransactionTypeId\" = @TransactionTypeId) AND (@TrxnID::bigint IS NULL OR a.\"TxnId\" = @TrxnID::bigint) ";

        /// <summary>
        /// The merchants' AMS transactions, settled or not, withdrawals or not, a page of them
        /// </summary>
        public static List<AMSTransactionSearch> AMSTransactionSearchGrid(SearchAMSTransactionReq request)
        {
            // The CASE gives NULL when DisplayLength is 0 or less, and LIMIT NULL means no limit,
            // so every row after DisplayStart is returned; e.g. a start of 20 and a length of 10
            // give rows 21 to 30, newest id first.
            return DataAccess.Query<AMSTransactionSearch>(AMSSearch + "AND a.\"IsSettled\" = @IsSettled AND a.\"IsWithdrawal\" = @IsWithdrawal " +
                "ORDER BY a.\"AMSTransactionId\" DESC OFFSET @DisplayStart LIMIT CASE WHEN @DisplayLength > 0 THEN @DisplayLength END", request);
        }

        public static AMSTransactions GetAMSTransaction(int id)
        {
            return DataAccess.QueryFirst<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"AMSTransactionId\" = @id", new { id });
        }

        public static List<AMSTransactions> UpdateAMSTransactionListByBatchId(long batchId, bool isSettle, bool isSuspect, DateTime? approveDate)
        {
            // IsSettled is OR-ed, so a settled row stays settled even when isSettle is false,
            // while IsSuspect is overwritten either way. The update time is approveDate, or the
            // database's now() when it is null. Only rows linked to the batch through
            // ApprovalBatchDetail change, and those changed rows are returned.
            return DataAccess.Query<AMSTransactions>("UPDATE \"AMSTransactions\" a SET \"IsSettled\" = a.\"IsSettled\" OR @isSettle, \"IsSuspect\" = @isSuspect, \"UpdateDateTime\" = COALESCE(@approveDate, now()) " +
                "FROM \"ApprovalBatchDetail\" d WHERE d.\"BatchId\" = @batchId AND d.\"AMSTransactionId\" = a.\"AMSTransactionId\" RETURNING a.*", new { batchId, isSettle, isSuspect, approveDate });
        }
        /// <summary>
        /// The AMS transactions not settled yet (the amount the merchant is owed)
        /// </summary>
        public static List<AMSTransactionSearch> AMSTransactionNonSettledSearch(SearchAMSTransactionReq requestParameter)
        {
            // Applies no withdrawal filter and no paging, unlike the other two searches: only
            // settled rows are left out.
            return DataAccess.Query<AMSTransactionSearch>(AMSSearch + "AND NOT a.\"IsSettled\" ORDER BY a.\"AMSTransactionId\" DESC", requestParameter);
        }

        /// <summary>
        /// All the AMS transactions that the search matches, for the export
        /// </summary>
        public static List<AMSTransactionSearch> AMSTransactionSearch(SearchAMSTransactionReq requestParameter)
        {
            // Uses the same filters as the grid but has no OFFSET or LIMIT.
            return DataAccess.Query<AMSTransactionSearch>(AMSSearch + "AND a.\"IsSettled\" = @IsSettled AND a.\"IsWithdrawal\" = @IsWithdrawal ORDER BY a.\"AMSTransactionId\" DESC", requestParameter);
        }

        public static List<AMSTransactions> GetAMSTransactionByDate(long bankId, int merchantRefId, DateTime dateFrom, DateTime dateTo)
        {
            // BETWEEN includes both ends; rows come in ascending id order.
            return DataAccess.Query<AMSTransactions>("SELECT a.* FROM \"AMSTransactions\" a JOIN \"Merchant\" m ON m.\"MerchantRefId\" = a.\"MerchantRefID\" WHERE m.\"BankId\" = @bankId AND a.\"MerchantRefID\" = @merchantRefId " +
                "AND a.\"CreateDateTime\" BETWEEN @dateFrom AND @dateTo ORDER BY a.\"AMSTransactionId\"", new { bankId, merchantRefId, dateFrom, dateTo });
        }

        public static long GetAMSTransactionNetAmountByMerchant(long merchantRefId)
        {
            // Counts unsettled net amounts only, suspect ones included; the result is 0 when the
            // merchant has none.
            return DataAccess.QueryFirst<long>("SELECT COALESCE(SUM(\"NetAmount\"), 0)::bigint FROM \"AMSTransactions\" WHERE \"MerchantRefID\" = @merchantRefId AND NOT \"IsSettled\"", new { merchantRefId });
        }

    }
}
