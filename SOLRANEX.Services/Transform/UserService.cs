/*
 * Exposes user login, OTP, account, registration, password, session and e-mail operations as thin
 * wrappers. Each method passes its request to the inherited generic ExecuteOperation with an
 * operation type from SOLRANEX.UserManagement and returns that call's result unchanged. The file
 * has no using directive for that namespace, so every operation type is written with its full
 * path. The class holds no fields and enforces no order between calls, such as a login followed by
 * OTP validation.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using SOLRANEX.Services.Interfaces.Transform;
using Framework.Definitions;
using Common.Message.UserMessages;

namespace SOLRANEX.Services.Transform
{
    public class UserService : SOLRANEXTransformServiceBase, IUser
    {
        #region User operations
        public UserLoginRes UserLogin(UserLoginReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.UserLogin, UserLoginReq, UserLoginRes>(request);
        }
        public ValidateOtpRes ValidateOtp(ValidateOtpReq request)
        {
            // OTP validation is a separate call with its own messages. Nothing in this class links
            // it to a preceding UserLogin, so any pairing of the two is kept outside these
            // wrappers.
            return this.ExecuteOperation<SOLRANEX.UserManagement.ValidateOtp, ValidateOtpReq, ValidateOtpRes>(request);
        }
        public SearchUserRes Search(SearchUserReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.SearchUser, SearchUserReq, SearchUserRes>(request);
        }
        public FetchUserRes Fetch(FetchUserReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.FetchUser, FetchUserReq, FetchUserRes>(request);
        }
        public SaveUserRes Save(SaveUserReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.SaveUser, SaveUserReq, SaveUserRes>(request);
        }
        public ActivateUserRes Activate(ActivateUserReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.ActivateUser, ActivateUserReq, ActivateUserRes>(request);
        }
        public NotifyUserRes Notify(NotifyUserReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.NotifyUser, NotifyUserReq, NotifyUserRes>(request);
        }
        public SendEmailRes SendEMail(SendEmailReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.SendEmail, SendEmailReq, SendEmailRes>(request);
        }
        /// <summary>
        /// The context of this method is: upon forgetting a password, reset it.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public ResetPasswordRes ResetPassword(ResetPasswordReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.ResetPassword, ResetPasswordReq, ResetPasswordRes>(request);
        }
        public RegisterUserRes Register(RegisterUserReq request)
        {
            // Register and RegisterExternal each use their own message pair and operation type.
            // This class tells them apart only by which method is called.
            return this.ExecuteOperation<SOLRANEX.UserManagement.RegisterUser, RegisterUserReq, RegisterUserRes>(request);
        }
        public RegisterUserExternalRes RegisterExternal(RegisterUserExternalReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.RegisterUserExternal, RegisterUserExternalReq, RegisterUserExternalRes>(request);
        }
        public UpdateUserRes Update(UpdateUserReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.UpdateUser, UpdateUserReq, UpdateUserRes>(request);
        }
        public GenerateTerminalUserIdRes GenerateUserId(GenerateTerminalUserIdReq request)
        {
            // The method name drops Terminal while the operation and message types keep it, so
            // trace this call as GenerateTerminalUserId.
            return this.ExecuteOperation<SOLRANEX.UserManagement.GenerateTerminalUserId, GenerateTerminalUserIdReq, GenerateTerminalUserIdRes>(request);
        }
        public SignOutRes SignOut(SignOutReq request)
        {
            // SignOut and SessionKeepAlive each take their own request type. This class keeps no
            // session of its own, so it does nothing between the two calls.
            return this.ExecuteOperation<SOLRANEX.UserManagement.SignOut, SignOutReq, SignOutRes>(request);
        }
        public UpdatePasswordRes UpdatePassword(UpdatePasswordReq request)
        {
            // Separate from ResetPassword: it names its own operation type and messages, so
            // changing one of the two paths in this class does not alter the other.
            return this.ExecuteOperation<SOLRANEX.UserManagement.UpdatePassword, UpdatePasswordReq, UpdatePasswordRes>(request);
        }
        public SessionKeepAliveRes SessionKeepAlive(SessionKeepAliveReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.SessionKeepAlive, SessionKeepAliveReq, SessionKeepAliveRes>(request);
        }
        public ForgotPasswordTrialsRes ForgotPasswordTrialsService(ForgotPasswordTrialsReq request)
        {
            // This method and CheckForgotPasswordOtpService below keep the Service suffix of their
            // operation types. Like ResetPassword, they are independent wrappers, so no trial
            // count or OTP result gates a reset within this class.
            return this.ExecuteOperation<SOLRANEX.UserManagement.ForgotPasswordTrialsService, ForgotPasswordTrialsReq, ForgotPasswordTrialsRes>(request);
        }

        public CheckForgotPasswordOtpRes CheckForgotPasswordOtpService(CheckForgotPasswordOtpReq request)
        {
            return this.ExecuteOperation<SOLRANEX.UserManagement.CheckForgotPasswordOtpService, CheckForgotPasswordOtpReq, CheckForgotPasswordOtpRes>(request);
        }
        #endregion
    }
}
