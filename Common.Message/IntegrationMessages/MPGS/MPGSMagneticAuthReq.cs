/*
 * A magnetic auth request with Order, PosTerminal and SourceOfFunds, and no apiOperation field.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSMagneticAuthReq : ExternalRequestBase
    {
        public Order order { get; set; }
        public PosTerminal posTerminal { get; set; }
        public SourceOfFunds sourceOfFunds { get; set; }
    }
}
