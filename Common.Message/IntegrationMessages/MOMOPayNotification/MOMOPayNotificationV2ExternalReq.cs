/*
 * A second notification request shape: one senderAddress, an array of receiverAddress values, a
 * message, and a nullable long clientCorrelator.
 */
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MOMOPayNotification
{
    public class MOMOPayNotificationV2ExternalReq : ExternalRequestBase
    {
        public long? clientCorrelator { get; set; }
        public string message { get; set; }
        public string[] receiverAddress { get; set; }
        public string senderAddress { get; set; }
    }
}
