using System.Collections.Generic;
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
        /// The merchant's newest QR order with the merchant's reference, of the terminal where it names one
        /// </summary>
        public static QROrder GetQROrderByMerchantReference(string merchantReference, int merchantRefId, int terminalNodeId)
        {
            return DataAccess.QueryFirst<QROrder>("SELECT * FROM \"QROrder\" WHERE \"MerchantReference\" = @merchantReference AND \"MerchantRefId\" = @merchantRefId " +
                "AND (\"TerminalNodeId\" IS NULL OR \"TerminalNodeId\" = @terminalNodeId) ORDER BY \"Id\" DESC LIMIT 1", new { merchantReference, merchantRefId, terminalNodeId });
        }

        /// <summary>
        /// The QR orders of the invoice cloud's order with the given id
        /// </summary>
        public static List<QROrder> GetQROrderByOrderId(string orderId)
        {
            return DataAccess.Query<QROrder>("SELECT * FROM \"QROrder\" WHERE \"OrderId\" = @orderId ORDER BY \"Id\"", new { orderId });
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
