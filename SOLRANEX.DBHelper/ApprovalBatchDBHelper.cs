using Common.DbPropertyLayer;
using System.Data;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ApprovalBatchDBHelper
    {
        public static ApprovalBatch GetApprovalBatch(long id)
        {
            return DataAccess.QueryFirst<ApprovalBatch>("SELECT * FROM \"ApprovalBatch\" WHERE \"ID\" = @id", new { id });
        }

        public static decimal GetTotalAMSAmountByBatchID(long batchId)
        {
            return DataAccess.QueryFirst<decimal>("SELECT COALESCE(SUM(a.\"NetAmount\"), 0) FROM \"ApprovalBatchDetail\" d JOIN \"AMSTransactions\" a ON a.\"AMSTransactionId\" = d.\"AMSTransactionId\" WHERE d.\"BatchId\" = @batchId", new { batchId });
        }

        public static bool IsBatchValidToSuspect(DataTable MerchantList, int id)
        {
            // a batch to suspect must hold the refunds and voids of the transactions that it holds
            return DataAccess.QueryFirst<int>("SELECT COUNT(*)::int FROM \"ApprovalBatchDetail\" d JOIN \"AMSTransactions\" a ON a.\"AMSTransactionId\" = d.\"AMSTransactionId\" " +
                "JOIN \"Transaction\" r ON r.\"OriginalTxnId\" = a.\"TxnId\" AND r.\"ResponseCode\" = 0 JOIN \"AMSTransactions\" ra ON ra.\"TxnId\" = r.\"ID\" " +
                "WHERE d.\"BatchId\" = @id AND NOT EXISTS (SELECT 1 FROM \"ApprovalBatchDetail\" o WHERE o.\"BatchId\" = @id AND o.\"AMSTransactionId\" = ra.\"AMSTransactionId\")", new { id }) == 0;
        }

        /// <summary>
        /// Adds the batch, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveApprovalBatch(ApprovalBatch batch)
        {
            return batch.ID = DataAccess.Save(batch, "ID");
        }

        /// <summary>
        /// The batches of the maker, the status and the kind (settle or suspect) asked, of makers of the bank asked (each may be left out), newest first
        /// </summary>
        public static List<ApprovalBatch> SearchApprovalBatches(long? bankId, long? makerId, int? status, bool? isSettle)
        {
            return DataAccess.Query<ApprovalBatch>("SELECT b.* FROM \"ApprovalBatch\" b WHERE (@makerId::bigint IS NULL OR b.\"MakerId\" = @makerId::bigint) " +
                "AND (@status::int IS NULL OR b.\"Status\" = @status::int) AND (@isSettle::boolean IS NULL OR b.\"IsSettle\" = @isSettle::boolean) " +
                "AND (@bankId::bigint IS NULL OR EXISTS (SELECT 1 FROM \"UserProfile\" u WHERE u.\"UserId\" = b.\"MakerId\" AND u.\"BankId\" = @bankId::bigint)) ORDER BY b.\"ID\" DESC",
                new { bankId, makerId, status, isSettle });
        }

    }
}
