/*
 * Declares one WCF operation, Fetch, which takes a FetchCountReq posted as bare JSON and returns a
 * FetchCountRes as bare JSON.
 */
using Common.Message.CountMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface ICount
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchCountRes Fetch(FetchCountReq request);
    }
}
