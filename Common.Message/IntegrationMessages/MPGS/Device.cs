/*
 * Device data: a nested BrowserDetails plus ipAddress and browser strings, used by the payer and
 * 3DS requests.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Device
    {
        public BrowserDetails browserDetails { get; set; }
        public string ipAddress { get; set; }
        public string browser { get; set; }
    }
}
