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
            return DataAccess.QueryFirst<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"TxnId\" = @txnId ORDER BY \"AMSTransactionId\" DESC LIMIT 1", new { txnId });
        }

        /// <summary>
        /// Inserts a new AMS transaction, or updates the one with the given id; returns its id
        /// </summary>
        public static int SaveAMSTransaction(AMSTransactions data)
        {
            return (int)DataAccess.Save(data, "AMSTransactionId");
        }
        public static List<AMSTransactionSearch> AMSTransactionSearchGrid(SearchAMSTransactionReq request)
        {
            return DataAccess.Query<AMSTransactionSearch>("SELECT a.*, m.\"MerchantId\"::text AS \"MerchantID\", m.\"MerchantName\", a.\"MerchantRefID\"::text AS \"MerchantRefID\", t.\"CurrencyId\" AS \"CurrencyID\" " +
                "FROM \"AMSTransactions\" a JOIN \"Merchant\" m ON m.\"MerchantRefId\" = a.\"MerchantRefID\" LEFT JOIN \"Transaction\" t ON t.\"ID\" = a.\"TxnId\" " +
                "WHERE (@BankId IS NULL OR m.\"BankId\" = @BankId) AND a.\"IsSettled\" = @IsSettled AND a.\"IsWithdrawal\" = @IsWithdrawal AND (NOT @MerchantIsSVA OR m.\"IsSVA\") " +
                "ORDER BY a.\"AMSTransactionId\" OFFSET @DisplayStart LIMIT CASE WHEN @DisplayLength > 0 THEN @DisplayLength END", request);
        }

        public static AMSTransactions GetAMSTransaction(int id)
        {
            return DataAccess.QueryFirst<AMSTransactions>("SELECT * FROM \"AMSTransactions\" WHERE \"AMSTransactionId\" = @id", new { id });
        }

        public static List<AMSTransactions> UpdateAMSTransactionListByBatchId(long batchId, bool isSettle, bool isSuspect, DateTime? approveDate)
        {
            return DataAccess.Query<AMSTransactions>("UPDATE \"AMSTransactions\" a SET \"IsSettled\" = a.\"IsSettled\" OR @isSettle, \"IsSuspect\" = @isSuspect, \"UpdateDateTime\" = COALESCE(@approveDate, now()) " +
                "FROM \"ApprovalBatchDetail\" d WHERE d.\"BatchId\" = @batchId AND d.\"AMSTransactionId\" = a.\"AMSTransactionId\" RETURNING a.*", new { batchId, isSettle, isSuspect, approveDate });
        }

    }
}
