/*
 * Defines the WCF web contract for configuration parameters: fetch one, fetch all, save, search,
 * and a cache reload. All five are JSON POST operations with one bare request and one bare
 * response. The contract sets no order among them.
 */
using Common.Message.ConfParamaterMessages;
using Common.Message.CubeMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface IConfParamater
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchConfParamRes Fetch(FetchConfParamReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllConfParamRes FetchAll(FetchAllConfParamReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveConfParamRes Save(SaveConfParamReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchConfParamRes Search(SearchConfParamReq request);

        /// <summary>
        /// The URL segment is ReloadCaching, taken from the method name, while the message types
        /// are spelled ReloadCachinRequest and ReloadCachinResponse. Renaming the method changes
        /// the URL clients must post to.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ReloadCachinResponse ReloadCaching(ReloadCachinRequest request);
    }
}
