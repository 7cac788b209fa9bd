/*
 * Holds a notification reply, with status code and description both as strings, on top of
 * ExternalResponseBase.
 */
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPayNotification
{
    public class MOMOPayNotificationExternalRes : ExternalResponseBase
    {
        public string statusCode { get; set; }
        public string statusDescription { get; set; }
    }
}
