/*
 * Resets a user's password to a newly generated one, then sends it out through the shared
 * notification helper. It reports whether an e-mail and an SMS went. The reset happens before
 * sending, so the old password no longer works even if no message goes out.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;
using Framework.Manager;
using WebMatrix.WebData;

namespace SOLRANEX.UserManagement
{
    public class NotifyUser : NotifyUser<NotifyUserReq, NotifyUserRes>
    {
    }

    /// <summary>
    /// Gives a user a new password and sends it by the user's notification method, as on user creation
    /// </summary>
    public class NotifyUser<T, R> : TransformOperationBase<T, R>
        where T : NotifyUserReq, new()
        where R : NotifyUserRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var user = UserProfileDBHelper.GetUserProfile(requestParameter.UserId);
            if (user == null)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.UserNotFound);
            }
            var password = MemebrshipManager.GeneratePassword();
            // The reset token is made and used at once, which sets the password without needing
            // the old one.
            WebSecurity.ResetPassword(WebSecurity.GeneratePasswordResetToken(user.UserName), password);
            bool isSendEmail, isSendSMS;
            // A user with no bank gets a null bank, so the helper receives a null bank name and
            // bank id 0.
            var bank = user.BankId.HasValue ? BankDBHelper.GetBank(user.BankId.Value) : null;
            // The literal true and the user's NotificationMethod go to the helper, which picks the
            // channels. What it sent comes back in the two out flags.
            CheckSendNotificationWithUserUpdates(bank?.Name, user.UserType, user.FullName, user.UserName, password, user.Email, user.Phone,
                user.BankId.GetValueOrDefault(), out isSendEmail, out isSendSMS, true, user.NotificationMethod);
            responseParameter.IsSendEmail = isSendEmail;
            responseParameter.IsSendSMS = isSendSMS;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
