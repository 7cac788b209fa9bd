using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class QROrderDBHelper
    {
        public static QROrder GetQROrder(long id)
        {
            return DataAccess.QueryFirst<QROrder>("SELECT * FROM \"QROrder\" WHERE \"Id\" = @id", new { id });
        }

        public static QROrder GetQROrderByPWMSTxnId(long pwmsTxnId)
        {
            return DataAccess.QueryFirst<QROrder>("SELECT * FROM \"QROrder\" WHERE \"PWMSTxnId\" = @pwmsTxnId ORDER BY \"Id\" DESC LIMIT 1", new { pwmsTxnId });
        }

        /// <summary>
        /// Inserts a new order, or updates the one with the given id; returns its id
        /// </summary>
        public static long SaveQROrder(QROrder qrOrder)
        {
            return DataAccess.Save(qrOrder, "Id");
        }

        /// <summary>
        /// The QR order paid through the mVisa order with the given id
        /// </summary>
        public static QROrder GetQROrderBymVisaOrderId(long mVisaOrderId)
        {
            return DataAccess.QueryFirst<QROrder>("SELECT * FROM \"QROrder\" WHERE \"mVisaOrderId\" = @mVisaOrderId ORDER BY \"Id\" DESC LIMIT 1", new { mVisaOrderId });
        }

        /// <summary>
        /// The QR order that the transaction with the given id paid
        /// </summary>
        public static QROrder GetQROrderByTransactionId(long transactionId)
        {
            return DataAccess.QueryFirst<QROrder>("SELECT * FROM \"QROrder\" WHERE \"TransactionId\" = @transactionId ORDER BY \"Id\" DESC LIMIT 1", new { transactionId });
        }
    }
}
