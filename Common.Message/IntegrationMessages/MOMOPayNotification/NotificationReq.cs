/*
 * A plain notification with body and to strings and no base class.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPayNotification
{
    public class NotificationReq
    {
        public string body { get; set; }
        public string to { get; set; }
    }
}
