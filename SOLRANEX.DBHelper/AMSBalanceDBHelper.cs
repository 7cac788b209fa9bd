/*
 * Reads and writes merchants' AMS balance rows: a single or group lookup, an in-memory adjustment
 * by a net amount, a plain save, and a batch-driven recompute from AMS transactions. Every save
 * keys on AMSBalanceId.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AMSBalanceDBHelper
    {
        public static AMSBalance GetMerchantAMSBalance(long merchantRefId)
        {
            return DataAccess.QueryFirst<AMSBalance>("SELECT * FROM \"AMSBalance\" WHERE \"MerchantRefID\" = @merchantRefId", new { merchantRefId });
        }

        /// <summary>
        /// The balances of the merchant and of the merchants under the parent
        /// </summary>
        public static List<AMSBalance> GetMerchantAMSBalance(long merchantRefId, long? parentId)
        {
            // With parentId null, the equality on MerchantParentId is never true in SQL, so only
            // the merchant's own row comes back.
            return DataAccess.Query<AMSBalance>("SELECT b.* FROM \"AMSBalance\" b JOIN \"Merchant\" m ON m.\"MerchantRefId\" = b.\"MerchantRefID\" " +
                "WHERE b.\"MerchantRefID\" = @merchantRefId OR m.\"MerchantParentId\" = @parentId", new { merchantRefId, parentId });
        }

        /// <summary>
        /// Adds the net amount to the merchant's balance and saves it, making the balance row where it is missing; returns its id
        /// </summary>
        public static long SaveAMSBalance(AMSBalance amsBalance, long trxnNetAmount)
        {
            // Adjusts the passed object itself, so the caller's instance carries the new balance;
            // e.g. a balance of 1000 with a net amount of -250 is saved as 750.
            amsBalance.Balance += trxnNetAmount;
            amsBalance.LastUpdateDate = DateTime.Now;
            // The id that Save returns is written back onto the entity as well as returned.
            return amsBalance.AMSBalanceId = DataAccess.Save(amsBalance, "AMSBalanceId");
        }
        public static List<AMSBalance> UpdateAMSBalanceListByBatchId(long batchId)
        {
            // Recomputes instead of adding: each merchant with an AMS transaction in the batch
            // gets the sum of its unsettled, non-suspect net amounts, or 0 when it has none, and
            // the updated rows are returned.
            return DataAccess.Query<AMSBalance>("UPDATE \"AMSBalance\" b SET \"Balance\" = (SELECT COALESCE(SUM(a.\"NetAmount\"), 0)::bigint FROM \"AMSTransactions\" a WHERE a.\"MerchantRefID\" = b.\"MerchantRefID\" AND NOT a.\"IsSettled\" AND NOT a.\"IsSuspect\"), \"LastUpdateDate\" = now() " +
                "WHERE b.\"MerchantRefID\" IN (SELECT a.\"MerchantRefID\" FROM \"ApprovalBatchDetail\" d JOIN \"AMSTransactions\" a ON a.\"AMSTransactionId\" = d.\"AMSTransactionId\" WHERE d.\"BatchId\" = @batchId) RETURNING b.*", new { batchId });
        }
        /// <summary>
        /// Saves the balance as given, with no amount or date change, unlike SaveAMSBalance.
        /// </summary>
        public static void UpdateBalance(AMSBalance balance)
        {
            DataAccess.Save(balance, "AMSBalanceId");
        }

    }
}
