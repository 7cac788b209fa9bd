/*
 * Keeps a running total and count of the amounts refunded from each transaction, and refuses a
 * refund that would take that total past the transaction's amount. UpdateRefundShadowBalance reads
 * the transaction and its refund row (or starts a new one), checks, then saves, all under one lock
 * so two refunds in this process cannot both pass against the same old total.
 */
using Common.DbPropertyLayer;
using Common.Message.BalanceManagement;
using Framework.Definitions;

namespace SOLRANEX.DBHelper
{
    public static class RefundShadowBalanceDBHelper
    {
        /// <summary>
        /// One lock for all transactions: every refund update in this process runs one at a time.
        /// </summary>
        private static readonly object RefundShadowBalanceLock = new object();

        public static long RefundShadowBalanceInsert(RefundShadowBalance refundShadowBalance)
        {
            return DataAccess.Insert(refundShadowBalance, "Id");
        }

        public static RefundShadowBalance GetRefundShadowBalance(long txnId)
        {
            return DataAccess.QueryFirst<RefundShadowBalance>("SELECT * FROM \"RefundShadowBalance\" WHERE \"TxnId\" = @txnId", new { txnId });
        }

        /// <summary>
        /// Adds a refund of the transaction to what was refunded of it, unless the refunds would pass the transaction's amount
        /// (its amount): then it fails and nothing changes
        /// </summary>
        public static RefundShadowBalanceRes UpdateRefundShadowBalance(RefundShadowBalanceReq request)
        {
            lock (RefundShadowBalanceLock)
            {
                var transaction = TransactionDBHelper.GetTransaction(request.TxnId);
                var balance = GetRefundShadowBalance(request.TxnId) ?? new RefundShadowBalance { TxnId = request.TxnId };
                var refundable = transaction == null ? 0 : transaction.Amount.GetValueOrDefault();
                // A missing Amount counts as zero. With amount 100 and RunningDR 70, a refund of
                // 40 (110) fails, while 30 (exactly 100) passes.
                if (transaction == null || balance.RunningDR + request.RefundTrxnAmount > refundable)
                {
                    // Returns before Save, so the stored totals stay as they were.
                    return new RefundShadowBalanceRes { StatusID = (int)TransactionStatus.Failure };
                }
                balance.RunningDR += request.RefundTrxnAmount;
                balance.RunningDRCount++;
                DataAccess.Save(balance, "Id");
                return new RefundShadowBalanceRes { StatusID = (int)TransactionStatus.Success };
            }
        }
    }
}
