/*
 * Keeps the approval batch detail rows that link batches to AMS transactions. A batch's details
 * are saved one at a time. Once the batch is approved, its details are marked either approved or
 * duplicated, depending on whether another approved batch already holds one of its transactions. A
 * joined read returns the details of several batches together with their AMS transaction fields.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Message.ApprovalPipelineMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ApprovalBatchDetailDBHelper
    {
        /// <summary>
        /// Any already approved batch sharing at least one transaction makes the whole batch count
        /// as duplicated. For example, if batch 7 shares a transaction with approved batch 3, the
        /// method returns [3] and every detail of batch 7 gets StatusId Duplicated.
        /// </summary>
        public static List<long> UpdateApprovalBatchDetailStatusId(long batchId)
        {
            // the other approved batches that already hold a transaction of this one; the details are marked approved or duplicated
            var siblings = DataAccess.Query<long>("SELECT DISTINCT o.\"BatchId\" FROM \"ApprovalBatchDetail\" d JOIN \"ApprovalBatchDetail\" o ON o.\"AMSTransactionId\" = d.\"AMSTransactionId\" AND o.\"BatchId\" <> d.\"BatchId\" " +
                "JOIN \"ApprovalBatch\" b ON b.\"ID\" = o.\"BatchId\" AND b.\"Status\" = @approved WHERE d.\"BatchId\" = @batchId", new { batchId, approved = (int)BatchStatus.Approved });
            // The status is chosen from the sibling count found just above, so the lookup has to
            // run before this update. Every detail of the batch gets the same value.
            DataAccess.Execute("UPDATE \"ApprovalBatchDetail\" SET \"StatusId\" = @status WHERE \"BatchId\" = @batchId", new { batchId, status = siblings.Count > 0 ? (int)BatchStatus.Duplicated : (int)BatchStatus.Approved });
            return siblings;
        }

        /// <summary>
        /// Each call inserts a new row and never updates. The new key is written back onto the
        /// detail.
        /// </summary>
        public static long SaveApprovalBatchDetail(ApprovalBatchDetail detail)
        {
            return detail.ID = DataAccess.Insert(detail, "ID");
        }

        /// <summary>
        /// The AMS transactions that the batches hold, batch by batch
        /// </summary>
        public static List<ApprovalBatchTransaction> GetApprovalBatchTransactions(List<long> batchIds)
        {
            // The list is passed as an array for ANY. An empty list yields no rows. The LEFT JOIN
            // keeps details whose AMS transaction is missing, with those columns left empty. Rows
            // come grouped by batch, in detail-id order.
            return DataAccess.Query<ApprovalBatchTransaction>("SELECT d.\"ID\", d.\"BatchId\", d.\"AMSTransactionId\", d.\"StatusId\", a.\"TxnId\", a.\"MerchantRefID\", a.\"TransactionTypeId\", " +
                "a.\"Amount\", a.\"NetAmount\", a.\"IsSettled\", a.\"IsSuspect\", a.\"CreateDateTime\" FROM \"ApprovalBatchDetail\" d " +
                "LEFT JOIN \"AMSTransactions\" a ON a.\"AMSTransactionId\" = d.\"AMSTransactionId\" WHERE d.\"BatchId\" = ANY(@batchIds) ORDER BY d.\"BatchId\", d.\"ID\"",
                new { batchIds = batchIds.ToArray() });
        }

    }
}
