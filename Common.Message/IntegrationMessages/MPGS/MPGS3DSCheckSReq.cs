/*
 * A 3DS check request: apiOperation plus Device, Order, Session, SourceOfFunds, and a ThreeDSecure
 * that holds the authentication redirect URL.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGS3DSCheckSReq : ExternalRequestBase
    {
        public string apiOperation { get; set; }
        public Device device { get; set; }
        public Order order { get; set; }
        public Session session { get; set; }
        public SourceOfFunds sourceOfFunds { get; set; }
        public ThreeDSecure ThreeDSecure { get; set; }
    }
}
