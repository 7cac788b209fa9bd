using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.UserManagement
{
    /// <summary>
    /// Ends the signed-in user's session: the session id is cleared, so later calls with it are refused
    /// </summary>
    public class SignOut<T, R> : TransformOperationBase<T, R>
        where T : SignOutReq, new()
        where R : SignOutRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            UserProfileDBHelper.SaveUserProfileLoginData(profile.UserId, null, false, null, false);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
