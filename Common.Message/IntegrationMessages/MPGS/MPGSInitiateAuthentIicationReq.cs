/*
 * An initiate-authentication request: apiOperation, Authentication, CheckoutSessionOrder, Session
 * and SourceOfFunds. Unlike MPGSAuthenticatePayerReq, it has no Device.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSInitiateAuthentIicationReq : ExternalRequestBase
    {
        public string apiOperation { get; set; }
        public Authentication authentication { get; set; }
        public CheckoutSessionOrder order { get; set; }
        public Session session { get; set; }
        public SourceOfFunds sourceOfFunds { get; set; }
    }
}
