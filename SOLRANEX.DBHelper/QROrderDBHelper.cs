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
    }
}
