using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class RefundTransactionDetailsDBHelper
    {
        public static long SaveRefundTransactionDetails(RefundTransactionDetails refundTransactionDetails)
        {
            return DataAccess.Insert(refundTransactionDetails, "Id");
        }
    }
}
