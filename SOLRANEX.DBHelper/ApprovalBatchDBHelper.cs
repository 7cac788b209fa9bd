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

        public static void SaveApprovalBatch(ApprovalBatch batch)
        {
            DataAccess.Save(batch, "ID");
        }

    }
}
