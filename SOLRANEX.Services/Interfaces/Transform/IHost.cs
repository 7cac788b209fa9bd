/*
 * Defines the host WCF contract: fetch, fetch all, save, search, a host-with-merchant validation
 * and a call for an available host id. All six are JSON POSTs with bare bodies. Each is reached at
 * the service address plus its method name, since no UriTemplate is given.
 */
using Common.Message.HostMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface IHost
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchHostRes Fetch(FetchHostReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllHostRes FetchAll(FetchAllHostReq request);

        /// <summary>
        /// Save and Search have separate message types, so the JSON sent to save a host and the
        /// JSON sent to search hosts are defined independently.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveHostRes Save(SaveHostReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchHostRes Search(SearchHostReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateHostWithMerchantRes ValidateHostWithMerchant(ValidateHostWithMerchantReq request);

        /// <summary>
        /// The route is GetAvailableHostId, the method name, while the message types are named
        /// GetNewHostId. Renaming the method would move the URL but leave the JSON unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetNewHostIdRes GetAvailableHostId(GetNewHostIdReq request);
    }
}
