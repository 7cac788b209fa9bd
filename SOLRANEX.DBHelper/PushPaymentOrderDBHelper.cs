using System;
using Common.Constants;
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
        /// The newest push order of the merchant's terminal that waits for its payment (NEW, not expired)
        /// </summary>
        public static PushPaymentOrder GetLastPushOrder(int merchantRefId, int nodeId)
        {
            return DataAccess.QueryFirst<PushPaymentOrder>("SELECT * FROM \"PushPaymentOrder\" WHERE \"MerchantRefId\" = @merchantRefId AND \"NodeId\" = @nodeId " +
                "AND \"Status\" = @status AND \"ExpiryDateTime\" >= @now ORDER BY \"Id\" DESC LIMIT 1",
                new { merchantRefId, nodeId, status = (int)PushPaymentOrderEnums.PushOrderStatus.NEW, now = DateTime.Now });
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
