/*
 * External response wrapping a BankNotificationResponse, next to the RoutingResult it inherits
 * from ExternalResponseBase.
 */
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BankNotificationManagement
{
    public class SendBankNotificationRes : ExternalResponseBase
    {
        public BankNotificationResponse Response { get; set; }
    }
}
