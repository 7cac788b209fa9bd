/*
 * Declares two JSON POST operations with bare bodies, GetNPSLoggedinStatus and NPSLogin. Both use
 * message types from the SysPrefrencesMessages namespace.
 */
using Common.Message.SysPrefrencesMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface INPS
    {
        /// <summary>
        /// The status check and the login are separate routes, and the contract does not require
        /// calling one before the other.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetNPSLoggedinStatusRes GetNPSLoggedinStatus(GetNPSLoggedinStatusReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        NPSLoginRes NPSLogin(NPSLoginReq request);
    }
}
