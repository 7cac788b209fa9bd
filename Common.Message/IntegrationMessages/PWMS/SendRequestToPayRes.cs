/*
 * Result of a request-to-pay: a success flag, a message, and the receiver's name and scheme.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class SendRequestToPayRes
    {
        public string Message { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverScheme { get; set; }
        public bool Success { get; set; }
    }
}
