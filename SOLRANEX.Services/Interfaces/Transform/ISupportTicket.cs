/*
 * Defines the support-ticket operations: fetch one, fetch all, save, search, and save a message
 * for a ticket. Each is a JSON POST with a bare body taking one request message, addressed by
 * method name. Fetch, FetchAll, Save and Search share names with other contracts here, but not
 * their message types.
 */
using Common.Message.SupportTicketMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface ISupportTicket
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchSupportTicketRes Fetch(FetchSupportTicketReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllSupportTicketRes FetchAll(FetchAllSupportTicketReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveSupportTicketRes Save(SaveSupportTicketReq request);

        /// <summary>
        /// SaveTicketMessage is a separate route with its own messages, apart from Save, which
        /// takes SaveSupportTicketReq.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveTicketMessageRes SaveTicketMessage(SaveTicketMessageReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchSupportTicketRes Search(SearchSupportTicketReq request);
    }
}
