/*
 * Wraps an ISO string and a byte buffer; ToString returns ISO alone, or null if ISO is null.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class IsoMessageReq : ExternalRequestBase
    {
        public string ISO { get; set; }
        public byte[] MessageBuffer { get; set; }

        public override string ToString()
        {
            return ISO;
        }
    }
}
