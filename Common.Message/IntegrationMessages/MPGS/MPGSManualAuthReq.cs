/*
 * A manual auth request: only Order and SourceOfFunds, with no terminal data.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSManualAuthReq : ExternalRequestBase
    {
        public Order order { get; set; }
        public SourceOfFunds sourceOfFunds { get; set; }
    }
}
