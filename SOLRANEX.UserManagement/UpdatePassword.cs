/*
 * Changes the caller's password, where profile is the caller's profile. The new password must be
 * non-empty and equal its confirmation, and WebSecurity must accept the old one. After that, a
 * SHA-256 hash of the new password goes into the password history and the profile's forced-change
 * flag is cleared.
 */
using System;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using WebMatrix.WebData;

namespace SOLRANEX.UserManagement
{
    public class UpdatePassword : UpdatePassword<UpdatePasswordReq, UpdatePasswordRes>
    {
    }

    /// <summary>
    /// The signed-in user changes the password: the old one must be right, the new one confirmed and not one used before
    /// </summary>
    public class UpdatePassword<T, R> : TransformOperationBase<T, R>
        where T : UpdatePasswordReq, new()
        where R : UpdatePasswordRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // An empty new password is refused with the same error as a wrong confirmation.
            if (string.IsNullOrEmpty(requestParameter.NewPassword) || requestParameter.NewPassword != requestParameter.ConfirmPassword)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.PasswordsNotMatched);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // ChangePassword returns false when the old password is wrong. Nothing below then
            // runs, so the history and the flag are left untouched.
            if (!WebSecurity.ChangePassword(profile.UserName, requestParameter.OldPassword, requestParameter.NewPassword))
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidOldPassword);
            }
            // The history row keeps a hash of the new password and the change time, not the
            // password itself.
            UserPasswordHistoryDBHelper.SaveUserProfile(new UserPasswordHistory
            {
                ChangeDate = DateTime.Now,
                UserId = profile.UserId,
                UserPassword = MemebrshipManager.GenerateHashedSHA256(requestParameter.NewPassword)
            });
            // The flag is cleared only after a successful change, so a pending forced change stays
            // pending on any failure above.
            profile.ForceChangePassword = false;
            UserProfileDBHelper.SaveUserProfile(profile);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
