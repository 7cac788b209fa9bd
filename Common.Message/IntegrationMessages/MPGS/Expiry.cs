/*
 * Card expiry as separate month and year strings, so a value such as 05 keeps its leading zero.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Expiry
    {
        public string month { get; set; }
        public string year { get; set; }
    }
}
