/*
 * Asks for a status by a single order key string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PayInterface
{
    public class CheckStatusReq
    {
        public string OrderKey { get; set; }
    }
}
