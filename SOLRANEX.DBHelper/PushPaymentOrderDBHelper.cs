using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class PushPaymentOrderDBHelper
    {
        /// <summary>
        /// The push order of the merchant's terminal with the given id
        /// </summary>
        public static PushPaymentOrder PushOrderDetail(long pushOrderId, int merchantRefId, int nodeId)
        {
            return DataAccess.QueryFirst<PushPaymentOrder>("SELECT * FROM \"PushPaymentOrder\" WHERE \"Id\" = @pushOrderId AND \"MerchantRefId\" = @merchantRefId AND \"NodeId\" = @nodeId",
                new { pushOrderId, merchantRefId, nodeId });
        }

        /// <summary>
        /// Inserts a new push order, or updates the one with the given id
        /// </summary>
        public static void SavePushPaymentOrder(PushPaymentOrder pushOrder)
        {
            pushOrder.Id = DataAccess.Save(pushOrder, "Id");
        }
    }
}
