/*
 * Declares a WCF contract for a user's session with three JSON POST operations: login, OTP
 * validation and sign-out, each with its own request and response message.
 */
using Common.Message.YallaBillMessages;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.YallaBill
{
    [ServiceContract]
    public interface IUser
    {
        /// <summary>
        /// Bare body style means the JSON body is the request object itself, with no wrapper that
        /// names the parameter.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UserLoginRes UserLogin(UserLoginReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateOtpRes ValidateOtp(ValidateOtpReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SignOutRes SignOut(SignOutReq request);
    }
}
