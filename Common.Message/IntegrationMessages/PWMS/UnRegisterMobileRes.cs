/*
 * Answer to unregistering a mobile: a success flag and a message.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class UnRegisterMobileRes
    {
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
