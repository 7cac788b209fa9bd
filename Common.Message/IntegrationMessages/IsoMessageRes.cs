/*
 * Carries an ISO string reply, and ToString returns that string alone, or null when unset.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class IsoMessageRes : ExternalResponseBase
    {
        public string ISO { get; set; }

        public override string ToString()
        {
            return ISO;
        }
    }
}
