using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.SupportTicketMessages;

namespace SOLRANEX.DBHelper
{
    public static class MerchantRequestsDBHelper
    {
        /// <summary>
        /// The tickets with their merchant, terminal, request type and severity (lookup names) and creator
        /// </summary>
        private const string Tickets = "SELECT r.*, m.\"MerchantId\", m.\"MerchantName\", t.\"TerminalId\", rt.\"DisplayName\" AS \"RequestTypeName\", " +
            "sv.\"DisplayName\" AS \"SeverityTypeName\", u.\"UserName\" AS \"CreatorName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"MerchantRequest\" r " +
            "LEFT JOIN \"Merchant\" m ON m.\"MerchantRefId\" = r.\"MerchantRefId\" LEFT JOIN \"Terminal\" t ON t.\"NodeId\" = r.\"TerminalNodeId\" " +
            "LEFT JOIN \"Lookup\" rt ON rt.\"Entity\" = 'SupportTicketRequestType' AND rt.\"Value\" = r.\"RequestTypeId\"::text " +
            "LEFT JOIN \"Lookup\" sv ON sv.\"Entity\" = 'SupportTicketSeverityType' AND sv.\"Value\" = r.\"SeverityTypeId\"::text " +
            "LEFT JOIN \"UserProfile\" u ON u.\"UserId\" = r.\"CreatorId\" ";

        public static List<SearchSupportTicket> GetAllMerchantRequests()
        {
            return DataAccess.Query<SearchSupportTicket>(Tickets + "ORDER BY r.\"Id\" DESC");
        }

        public static SearchSupportTicket GetMerchantRequest(long merchantRequestId)
        {
            return DataAccess.QueryFirst<SearchSupportTicket>(Tickets + "WHERE r.\"Id\" = @merchantRequestId", new { merchantRequestId });
        }

        /// <summary>
        /// Adds the ticket (opened now) or updates it; returns its id
        /// </summary>
        public static long SaveMerchantRequest(MerchantRequest merchantRequest)
        {
            if (merchantRequest.Id == 0 && !merchantRequest.RequestDateTime.HasValue)
            {
                merchantRequest.RequestDateTime = System.DateTime.Now;
            }
            return merchantRequest.Id = DataAccess.Save(merchantRequest, "Id");
        }

        /// <summary>
        /// The tickets of the merchant, terminal, state and bank asked (each may be left out), newest first;
        /// one page of them, each row carrying the count of all found
        /// </summary>
        public static List<SearchSupportTicket> SearchMerchantRequest(SearchSupportTicketReq request)
        {
            return DataAccess.Query<SearchSupportTicket>(Tickets +
                "WHERE (@merchantRefId::int IS NULL OR r.\"MerchantRefId\" = @merchantRefId::int) AND (@nodeId::int IS NULL OR r.\"TerminalNodeId\" = @nodeId::int) " +
                "AND (@isHandled::boolean IS NULL OR COALESCE(r.\"IsHandled\", false) = @isHandled::boolean) AND (@bankId::bigint IS NULL OR m.\"BankId\" = @bankId::bigint) " +
                "ORDER BY r.\"Id\" DESC OFFSET @start LIMIT @length::int",
                new { merchantRefId = request.MerchantRefId, nodeId = request.TerminalNodeId, isHandled = request.IsHandled, bankId = request.BankId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
