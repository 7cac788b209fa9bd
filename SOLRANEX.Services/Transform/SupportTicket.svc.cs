/*
 * Exposes support-ticket operations through ISupportTicket. Each method forwards its request
 * unchanged to the inherited ExecuteOperation with an operation class from SupportTicketManagement
 * and returns the result. Adding a message to a ticket is a separate call from saving the ticket.
 */
using Common.Message.SupportTicketMessages;
using SOLRANEX.Services.Interfaces.Transform;
using SOLRANEX.SupportTicketManagement;
using System.Web;

namespace SOLRANEX.Services.Transform
{
    public class SupportTicketService : SOLRANEXTransformServiceBase, ISupportTicket
    {
        public FetchSupportTicketRes Fetch(FetchSupportTicketReq request)
        {
            return ExecuteOperation<FetchSupportTicket, FetchSupportTicketReq, FetchSupportTicketRes>(request);
        }

        public FetchAllSupportTicketRes FetchAll(FetchAllSupportTicketReq request)
        {
            return ExecuteOperation<FetchAllSupportTicket, FetchAllSupportTicketReq, FetchAllSupportTicketRes>(request);
        }

        public SaveSupportTicketRes Save(SaveSupportTicketReq request)
        {
            return ExecuteOperation<SaveSupportTicket, SaveSupportTicketReq, SaveSupportTicketRes>(request);
        }

        /// <summary>
        /// Ticket messages are saved by their own SaveTicketMessage operation. Any link to an
        /// existing ticket is carried in the request and handled there, not in this class.
        /// </summary>
        public SaveTicketMessageRes SaveTicketMessage(SaveTicketMessageReq request)
        {
            return ExecuteOperation<SaveTicketMessage, SaveTicketMessageReq, SaveTicketMessageRes>(request);
        }
        public SearchSupportTicketRes Search(SearchSupportTicketReq request)
        {
            return ExecuteOperation<SearchSupportTicket, SearchSupportTicketReq, SearchSupportTicketRes>(request);
        }
    }
}
