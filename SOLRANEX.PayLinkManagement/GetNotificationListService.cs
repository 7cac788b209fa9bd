using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// A page of the request merchant's notifications (the payments and refunds it was told of), newest first, with how many it has
    /// and how many it has not seen
    /// </summary>
    public class GetNotificationListService : MerchantAppOperationBase<GetNotificationListReq, GetNotificationListRes>
    {
        protected override void ExecuteInternal(GetNotificationListReq requestParameter, GetNotificationListRes responseParameter)
        {
            responseParameter.Notifications = UserNotificationDBHelper.GetMerchantNotifications(requestMerchant.MerchantRefId, requestParameter.PageNumber, requestParameter.PageSize);
            responseParameter.TotalCount = UserNotificationDBHelper.CountMerchantNotifications(requestMerchant.MerchantRefId, false);
            responseParameter.UnseenCount = UserNotificationDBHelper.CountMerchantNotifications(requestMerchant.MerchantRefId, true);
            responseParameter.Success = true;
        }
    }
}
