/*
 * Overwrites a stored user profile with the one in the request, once a profile with that id is
 * confirmed to exist. It returns the id that the save gives back.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.UserManagement
{
    public class UpdateUser : UpdateUser<UpdateUserReq, UpdateUserRes>
    {
    }

    /// <summary>
    /// Saves the changes to an existing user's profile
    /// </summary>
    public class UpdateUser<T, R> : TransformOperationBase<T, R>
        where T : UpdateUserReq, new()
        where R : UpdateUserRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // Requiring an existing row stops this operation from creating users. A missing User
            // object and an unknown id both give UserNotFound.
            if (requestParameter.User == null || UserProfileDBHelper.GetUserProfile(requestParameter.User.UserId) == null)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.UserNotFound);
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.UserId = UserProfileDBHelper.SaveUserProfile(requestParameter.User);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
