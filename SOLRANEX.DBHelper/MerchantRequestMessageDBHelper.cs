using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.SupportTicketMessages;

namespace SOLRANEX.DBHelper
{
    public static class MerchantRequestMessageDBHelper
    {
        /// <summary>
        /// Adds the message to its ticket, written now; returns its id
        /// </summary>
        public static long SaveMerchantRequestMessage(MerchantRequestMessage merchantRequestMessage)
        {
            merchantRequestMessage.MessageDateTime = System.DateTime.Now;
            return merchantRequestMessage.Id = DataAccess.Insert(merchantRequestMessage, "Id");
        }

        /// <summary>
        /// One page of the ticket's messages in the order written, each with its writer's name and the count of all
        /// </summary>
        public static List<SearchMerchantRequestMessage> SearchMerchantRequest(SearchSupportTicketMessageReq request)
        {
            return DataAccess.Query<SearchMerchantRequestMessage>(
                "SELECT g.*, u.\"UserName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"MerchantRequestMessage\" g LEFT JOIN \"UserProfile\" u ON u.\"UserId\" = g.\"UserId\" " +
                "WHERE g.\"MerchantRequestId\" = @requestId ORDER BY g.\"Id\" OFFSET @start LIMIT @length::int",
                new { requestId = request.RequestId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
