/*
 * One page of UserNotification entries, with a total count and a count of unseen ones.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetNotificationListRes : PayLinkResponseBase
    {
        public List<UserNotification> Notifications { get; set; }
        public int TotalCount { get; set; }
        public int UnseenCount { get; set; }
    }
}
