/*
 * Defines the dashboard WCF contract: five POST operations, each taking one request message and
 * returning one response message as bare JSON. No UriTemplate is given, so each operation is
 * reached at the service address plus its method name. Here Fetch serves the bank dashboard, and
 * the other four have their own names.
 */
using Common.Message.DasboardMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface IDashboard
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchBankDashboardRes Fetch(FetchBankDashboardReq request);

        /// <summary>
        /// The inactive-terminal response is a table type, FetchInactiveTerminalTableRes, while the
        /// active-terminal response is FetchActiveTerminalsRes. Clients should not expect one JSON
        /// shape for both routes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchInactiveTerminalTableRes FetchInactiveTerminals(FetchInactiveTerminalTableReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchActiveTerminalsRes FetchActiveTerminals(FetchActiveTerminalsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchMerchantDashboardRes FetchMerchantDashboard(FetchMerchantDashboardReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAccountSummaryRes FetchAccountSummary(FetchAccountSummaryReq request);
    }
}
