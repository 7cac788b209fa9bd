using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class OrderYallaCodeDBHelper
    {
        /// <summary>
        /// The Yalla code of the invoice cloud's order, where it has one
        /// </summary>
        public static OrderYallaCode GetOrderYallaCodeByOrderId(long orderId)
        {
            return DataAccess.QueryFirst<OrderYallaCode>("SELECT * FROM \"OrderYallaCode\" WHERE \"OrderId\" = @orderId", new { orderId });
        }

        /// <summary>
        /// The order's Yalla code row of the code
        /// </summary>
        public static OrderYallaCode GetOrderYallaCode(string yallaCode)
        {
            return DataAccess.QueryFirst<OrderYallaCode>("SELECT * FROM \"OrderYallaCode\" WHERE \"YallaCode\" = @yallaCode", new { yallaCode });
        }

        public static void SaveOrderYallaCode(OrderYallaCode code)
        {
            code.Id = DataAccess.Insert(code, "Id");
        }
    }
}
