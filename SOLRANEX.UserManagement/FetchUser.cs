/*
 * Reads one user profile by id and returns it. An unknown id is reported as a business error
 * rather than as a successful response with no user.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.UserManagement
{
    public class FetchUser : FetchUser<FetchUserReq, FetchUserRes>
    {
    }

    /// <summary>
    /// The profile of one user
    /// </summary>
    public class FetchUser<T, R> : TransformOperationBase<T, R>
        where T : FetchUserReq, new()
        where R : FetchUserRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.User = UserProfileDBHelper.GetUserProfile(requestParameter.UserId);
            // Throwing here means Success is never set for a missing user, so callers get
            // UserNotFound instead of a null User.
            if (responseParameter.User == null)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.UserNotFound);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
