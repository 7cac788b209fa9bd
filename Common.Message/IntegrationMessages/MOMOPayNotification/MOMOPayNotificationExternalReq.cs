/*
 * A notification request with body, from and to strings; isFromRange is a string as well, not a
 * bool.
 */
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPayNotification
{
    public class MOMOPayNotificationExternalReq : ExternalRequestBase
    {
        public string body { get; set; }
        public string from { get; set; }
        public string isFromRange { get; set; }
        public string to { get; set; }
    }
}
