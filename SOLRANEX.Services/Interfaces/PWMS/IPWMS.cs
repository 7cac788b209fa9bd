/*
 * Declares the wallet web-HTTP contract. It has five POST operations, each taking its one request
 * object as the whole JSON body and returning its response object as the whole JSON reply, at a
 * path equal to the method name.
 */
using Common.Message.PWMSMessages;
using Framework.Interfaces;
using SOLRANEX.PWMSManagement;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.PWMS
{
    [ServiceContract]
    public interface IPWMS
    {
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        WalletTrxnRes ExecuteWallet(WalletTrxnReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UnregisterWalletMerchantRes UnregisterMerchant(UnregisterWalletMerchantReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckMerchantLimitRes CheckMerchantLimit(CheckMerchantLimitReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        PushNotificationRes PushNotification(PushNotificationReq request);

        /// <summary>
        /// The password checked here arrives inside the JSON body of the POST, since no UriTemplate
        /// maps any value into the path or query string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidatePasswordRes ValidatePassword(ValidatePasswordReq request);
    }
}
