/*
 * Declares a single WCF operation, NPGLogin, a JSON POST with a bare body whose messages come from
 * the SysPrefrencesMessages namespace.
 */
using Common.Message.SysPrefrencesMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface INPG
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        NPGLoginRes NPGLogin(NPGLoginReq request);
    }
}
