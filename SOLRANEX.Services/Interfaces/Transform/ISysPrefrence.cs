/*
 * Declares the JSON-over-HTTP contract for system preference and system mode operations. A WCF
 * service class implements ISysPrefrence, and when it is exposed through a web HTTP endpoint, each
 * POST whose path ends in a method name reaches that method. The bare JSON body is read as the
 * declared request type, and the returned object is written back as the bare response. The
 * interface holds no state, so any order between calls is left to the implementation.
 */
using Common.Message.SysPrefrencesMessages;
using Framework.Definitions.Transform;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface ISysPrefrence
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveSysPrefrenceRes Save(SaveSysPrefrenceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchSysPrefrenceRes Fetch(FetchSysPrefrenceReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GetSystemModeRes GetSystemMode(GetSystemModeReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UpdateSystemModeRes UpdateSystemMode(UpdateSystemModeReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UpdateSystemModeExternalRes UpdateSystemModeExternal(UpdateSystemModeExternalReq request);

        /// <summary>
        /// Unlike the other operations, this one is declared with the shared base types
        /// TransformRequestBase and TransformResponseBase rather than a dedicated request and
        /// response pair.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        TransformResponseBase KeepSystemAlive(TransformRequestBase request);
    }
}
