/*
 * Defines two lookup operations. Both are JSON POSTs with bare bodies that take a FetchLookupReq
 * and return a FetchLookupRes.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using Common.Message.LookupMessages;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface ILookup
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchLookupRes Fetch(FetchLookupReq request);

        /// <summary>
        /// Uses the same request and response types as Fetch, so only the route FetchWithSearch
        /// differs and callers choose the operation by URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchLookupRes FetchWithSearch(FetchLookupReq request);
    }
}
