/*
 * Response body that holds only a string ResponseCode for a bank notification.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BankNotificationManagement
{
    public class BankNotificationResponse
    {
        public string ResponseCode { get; set; }
    }
}
