/*
 * Stores refund details and finds the refund of an original transaction.
 */
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class RefundTransactionDetailsDBHelper
    {
        public static long SaveRefundTransactionDetails(RefundTransactionDetails refundTransactionDetails)
        {
            return DataAccess.Insert(refundTransactionDetails, "Id");
        }
        public static RefundTransactionDetails GetRefundTransactionDetailsByTransactionId(long transactionId)
        {
            // A transaction refunded more than once has several rows; sorting by Id descending
            // with LIMIT 1 picks the one with the highest id.
            return DataAccess.QueryFirst<RefundTransactionDetails>("SELECT * FROM \"RefundTransactionDetails\" WHERE \"OriginalTxnId\" = @transactionId ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }

    }
}
