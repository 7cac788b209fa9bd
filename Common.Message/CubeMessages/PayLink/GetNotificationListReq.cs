/*
 * Pages the notification list by PageNumber and PageSize, both zero when unset.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class GetNotificationListReq : PayLinkRequestBase
    {
        public int PageNumber { get; set; }
        public int PageSize { get; set; }
    }
}
