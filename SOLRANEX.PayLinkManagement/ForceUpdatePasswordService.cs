/*
 * Lets the signed-in user replace a password it is required to change by running the
 * user-management UpdatePassword operation on that user's behalf. Any failure is surfaced as a
 * business error.
 */
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.UserManagement;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The signed-in user changes the password that it must change (LoginRes.ForceChangePassword): UpdatePassword's checks and change
    /// </summary>
    public class ForceUpdatePasswordService : MerchantAppOperationBase<ForceUpdatePasswordReq, ForceUpdatePasswordRes>
    {
        /// <summary>
        /// A signed-in user is required because its UserId names the account whose password
        /// changes.
        /// </summary>
        protected override bool RequiresUser { get { return true; } }

        protected override void ExecuteInternal(ForceUpdatePasswordReq requestParameter, ForceUpdatePasswordRes responseParameter)
        {
            // The inner operation runs with AllowAnonymous, so it relies on the user id passed
            // from this request rather than on its own sign-in check.
            var updated = new UpdatePassword { AllowAnonymous = true }.ExecuteOperation(new UpdatePasswordReq
            {
                CurrentUserId = RequestUser.UserId,
                OldPassword = requestParameter.OldPassword,
                NewPassword = requestParameter.NewPassword,
                ConfirmPassword = requestParameter.ConfirmPassword
            });
            if (updated.Success != SuccessEnum.Success)
            {
                // The first error the update reported is used, or InvalidRequest when it gave no
                // errors.
                throw new SOLRANEXBusinessException(updated.Errors?.FirstOrDefault() ?? MwServerConstants.InvalidRequest);
            }
            responseParameter.Success = true;
        }
    }
}
