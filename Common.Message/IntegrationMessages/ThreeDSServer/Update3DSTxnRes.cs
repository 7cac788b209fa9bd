/*
 * Answer to a 3-D Secure update: a SuccessEnum outcome and a message.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ThreeDSServer
{
    public class Update3DSTxnRes
    {
        public string Message { get; set; }
        public SuccessEnum Success { get; set; }
    }
}
