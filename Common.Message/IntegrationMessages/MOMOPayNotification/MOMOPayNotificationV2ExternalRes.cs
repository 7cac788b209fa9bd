/*
 * Holds the second-shape notification reply, with statusCode and statusMessage as strings over
 * ExternalResponseBase.
 */
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPayNotification
{
    public class MOMOPayNotificationV2ExternalRes : ExternalResponseBase
    {
        public string statusCode { get; set; }
        public string statusMessage { get; set; }
    }
}
