/*
 * An authenticate-payer request: apiOperation with Authentication settings, Device, a
 * CheckoutSessionOrder, Session and SourceOfFunds. It matches MPGSInitiateAuthentIicationReq plus
 * a device.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSAuthenticatePayerReq : ExternalRequestBase
    {
        public string apiOperation { get; set; }
        public Authentication authentication { get; set; }
        public Device device { get; set; }
        public CheckoutSessionOrder order { get; set; }
        public Session session { get; set; }
        public SourceOfFunds sourceOfFunds { get; set; }
    }
}
