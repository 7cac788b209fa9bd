/*
 * Signs a user out of the YallaBill channel by resetting that user's saved login data, but only
 * when the target is the signed-in profile itself.
 */
using Framework.Core;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Framework.Manager;
using Common.Message;
using Framework.Definitions;
using Framework.Definitions.YallaBill;
using Common.Message.YallaBillMessages;
using SOLRANEX.DBHelper;

namespace SOLRANEX.YallaBillManagement
{
    public class SignOut : SignOut<SignOutReq, SignOutRes>
    {
    }

    public class SignOut<T, R> : YallaBillOperationBase<T, R>
        where T : SignOutReq, new()
        where R : SignOutRes, new()
    {
        #region Override Properties

        /// <summary>
        /// Sign-out always requires an authenticated caller.
        /// </summary>
        public override bool AllowAnonymous
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Override Methods

        protected override void Execute(T requestParameter, R responseParameter)
        {
            var user = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);

            // The target is the request's UserId when it is positive, and otherwise the id of the
            // profile found by user name. If that target differs from the signed-in profile's id,
            // or is null because neither exists, the call is refused.
            if ((requestParameter.UserId > 0 ? requestParameter.UserId : user?.UserId) != profile.UserId)
            {
                throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
            }

            // Login data is reset with null and false values. The profile's FBToken is passed
            // through when the user name matched a profile, and null is passed otherwise.
            if (requestParameter.UserId > 0)
            {
                if (user != null)
                {
                    UserProfileDBHelper.SaveUserProfileLoginData(requestParameter.UserId, null, false, user.FBToken, false);
                }
                else
                {
                    UserProfileDBHelper.SaveUserProfileLoginData(requestParameter.UserId, null, false, null, false);
                }
            }
            else if (user != null)
            {
                UserProfileDBHelper.SaveUserProfileLoginData(user.UserId, null, false, user.FBToken, false);
            }

            responseParameter.Success = SuccessEnum.Valid;

        }

        #endregion
    }
}
