/*
 * Marks one notification as seen for the request merchant and reports success only when the
 * database helper reports the change.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages.PayLink;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.PayLinkManagement
{
    /// <summary>
    /// One of the request merchant's notifications is marked seen
    /// </summary>
    public class ChangeNotificationSeenService : MerchantAppOperationBase<ChangeNotificationSeenReq, ChangeNotificationSeenRes>
    {
        protected override void ExecuteInternal(ChangeNotificationSeenReq requestParameter, ChangeNotificationSeenRes responseParameter)
        {
            // The merchant's MerchantRefId is passed along with the notification id; a false
            // result from the helper is answered as an invalid request.
            if (!UserNotificationDBHelper.SetNotificationSeen(requestParameter.NotificationId, requestMerchant.MerchantRefId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Success = true;
        }
    }
}
