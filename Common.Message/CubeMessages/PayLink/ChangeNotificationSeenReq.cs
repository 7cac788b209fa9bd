/*
 * Pay-link request that marks one notification, given by its id, as seen.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class ChangeNotificationSeenReq : PayLinkRequestBase
    {
        public long NotificationId { get; set; }
    }
}
