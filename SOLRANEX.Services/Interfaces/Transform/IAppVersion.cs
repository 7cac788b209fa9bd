/*
 * Defines the WCF web contract for reading, saving and searching app versions and for assigning an
 * app version to terminals. All five operations are HTTP POST calls. Each takes one JSON request
 * message and returns one JSON response message, both sent unwrapped. The contract imposes no
 * order between calls.
 */
using Common.Message.AppVersionMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface IAppVersion
    {
        /// <summary>
        /// No UriTemplate is set, so this operation is served at its method name appended to the
        /// endpoint address, for example .../Fetch.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAppVersionRes Fetch(FetchAppVersionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchAllAppVersionRes FetchAll(FetchAllAppVersionReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveAppVersionRes Save(SaveAppVersionReq request);

        /// <summary>
        /// Bare body style means the posted JSON is the AssignAppVersionToTerminalsReq object
        /// itself, not an object holding it under a property named request.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        AssignAppVersionToTerminalsRes AssignAppVersionToTerminals(AssignAppVersionToTerminalsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchAppVersionRes Search(SearchAppVersionReq request);
    }
}
