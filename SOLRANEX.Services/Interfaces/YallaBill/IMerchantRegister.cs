/*
 * Declares a WCF contract with one operation that takes a merchant registration request as a JSON
 * POST body and returns its result as JSON.
 */
using Common.Message.YallaBillMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.YallaBill
{
    [ServiceContract]
    public interface IMerchantRegister
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegisterMerchantRes RegisterMerchant(RegisterMerchantReq request);
    }
}
