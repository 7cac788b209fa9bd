/*
 * Fixes the generic push-notification service to the PayLink request and response message types.
 */
using Common.Constants.CubeEnums;
using Common.Message.CubeMessages.PayLink;
using Framework.Interfaces;

namespace Framework.Core
{
    public class TxnPushNotificationsService : TxnPushNotificationsService<TxnPushNotificationsReq, TxnPushNotificationsRes>
    {
    }
}
