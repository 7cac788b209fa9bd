/*
 * Sets a new password for the user behind a MoMo Pay reset authorization. It finds the
 * authorization by ReferenceId with the reset callback type and Settling status, then takes the
 * user whose user name is the authorization's mobile number and checks that the user belongs to
 * the same merchant. The password is reset through WebSecurity, its SHA-256 hash is added to the
 * password history, and the authorization is saved as Completed.
 */
using System;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.MoMoPayManagement;
using SOLRANEX.DBHelper;
using Framework.Manager;
using WebMatrix.WebData;

namespace Framework.Core
{
    /// <summary>
    /// The new password of a MoMo Pay account whose reset MoMo Pay authorized (MoMoPayAuthorizeForResetPassword and its callback, after
    /// which the operation leaves the request Settling); the authorization is used once
    /// </summary>
    public class MOMOPayResetPasswordService : MerchantAppOperationBase<MoMoPayDoResetPasswordReq, MoMoPayDoResetPasswordRes>
    {
        /// <summary>
        /// Makes the request anonymous: validation only runs CheckRequiredFields, with no merchant,
        /// terminal or signature check.
        /// </summary>
        protected override bool WithoutTerminal { get { return true; } }

        protected override void CheckRequiredFields(MoMoPayDoResetPasswordReq requestParameter)
        {
            Require(requestParameter.ReferenceId, "ReferenceId");
            Require(requestParameter.NewPassword, "NewPassword");
        }

        protected override void ExecuteInternal(MoMoPayDoResetPasswordReq requestParameter, MoMoPayDoResetPasswordRes responseParameter)
        {
            // A null ConfirmPassword also fails here, since NewPassword must be non-empty.
            if (requestParameter.NewPassword != requestParameter.ConfirmPassword)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.PasswordsNotMatched);
            }
            var authorized = MoMoPayAuthorization.Authorized(requestParameter.ReferenceId, MOMOPayConstants.MOMOPayCallBackType.AuthorizeResetPassword, MOMOPayConstants.MOMOPayCallBackStatus.Settling);
            var user = UserProfileDBHelper.GetUserProfileByUserName(authorized.MobileNumber);
            if (user == null || user.MerchantRefId != authorized.MerchantRefId)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrEmailOrMobileWhenForgotPassword);
            }
            // Generating a token and consuming it at once sets the password without needing the
            // old one.
            WebSecurity.ResetPassword(WebSecurity.GeneratePasswordResetToken(user.UserName), requestParameter.NewPassword);
            UserPasswordHistoryDBHelper.SaveUserProfile(new UserPasswordHistory
            {
                ChangeDate = DateTime.Now,
                UserId = user.UserId,
                UserPassword = MemebrshipManager.GenerateHashedSHA256(requestParameter.NewPassword)
            });
            // This moves the authorization out of Settling, the status the lookup above requires.
            authorized.CallBackStatus = (int)MOMOPayConstants.MOMOPayCallBackStatus.Completed;
            MomoPayCallBackRequestDBHelper.SaveMomoPayCallBackRequest(authorized);
            responseParameter.Success = true;
        }
    }
}
