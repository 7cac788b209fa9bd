/*
 * Declares the JSON-over-HTTP contract for user login, OTP checks, account search and maintenance,
 * registration, e-mail notification, passwords, sign-out and session keep-alive. A WCF service
 * class implements IUser, and when it is exposed through a web HTTP endpoint, each POST whose path
 * ends in a method name reaches that method. The bare JSON body is read as the declared request
 * type, and the returned object is written back unwrapped. The interface holds no session or other
 * state between calls.
 */
using Common.Message.UserMessages;
using Framework.Definitions;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace SOLRANEX.Services.Interfaces.Transform
{
    [ServiceContract]
    public interface IUser
    {
        /// <summary>
        /// UserLogin and ValidateOtp are separate operations, and the contract carries no session
        /// between them. Any link between a login and its OTP check must travel in the request
        /// objects or be kept by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UserLoginRes UserLogin(UserLoginReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ValidateOtpRes ValidateOtp(ValidateOtpReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SearchUserRes Search(SearchUserReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        FetchUserRes Fetch(FetchUserReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SaveUserRes Save(SaveUserReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ActivateUserRes Activate(ActivateUserReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        NotifyUserRes Notify(NotifyUserReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SendEmailRes SendEMail(SendEmailReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ResetPasswordRes ResetPassword(ResetPasswordReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegisterUserRes Register(RegisterUserReq request);

        /// <summary>
        /// Register and RegisterExternal use different request and response types, so the two
        /// registration routes can accept and return different JSON fields.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        RegisterUserExternalRes RegisterExternal(RegisterUserExternalReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UpdateUserRes Update(UpdateUserReq request);

        /// <summary>
        /// The path is GenerateUserId, while the message types are GenerateTerminalUserIdReq and
        /// GenerateTerminalUserIdRes.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        GenerateTerminalUserIdRes GenerateUserId(GenerateTerminalUserIdReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SignOutRes SignOut(SignOutReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        UpdatePasswordRes UpdatePassword(UpdatePasswordReq request);

        /// <summary>
        /// SessionKeepAlive here is distinct from KeepSystemAlive in ISysPrefrence. Each has its
        /// own path and its own message types.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        SessionKeepAliveRes SessionKeepAlive(SessionKeepAliveReq request);

        /// <summary>
        /// ForgotPasswordTrialsService and CheckForgotPasswordOtpService keep the Service suffix in
        /// their method names, so that suffix is part of the paths clients post to.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        ForgotPasswordTrialsRes ForgotPasswordTrialsService(ForgotPasswordTrialsReq request);

        [OperationContract]
        [WebInvoke(Method = "POST", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.Bare)]
        CheckForgotPasswordOtpRes CheckForgotPasswordOtpService(CheckForgotPasswordOtpReq request);
    }
}
