/*
 * Exposes one WCF operation that takes a balance management search request as an unwrapped JSON
 * POST body and returns the search response as JSON.
 */
using Common.Message.BalanceManagement;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface IBalanceManagement
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchBalanceManagementRes SearchBalanceManagement(SearchBalanceManagementReq request);
    }
}
