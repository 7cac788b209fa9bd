using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// The signed-in user signs out of the merchant app: its API token is dropped
    /// </summary>
    public class LogoutService : MerchantAppOperationBase<PayLinkRequestBase, PayLinkResponseBase>
    {
        protected override bool RequiresUser { get { return true; } }

        protected override void ExecuteInternal(PayLinkRequestBase requestParameter, PayLinkResponseBase responseParameter)
        {
            UserProfileDBHelper.UserApiLogin(RequestUser.UserId);
            responseParameter.Success = true;
        }
    }
}
