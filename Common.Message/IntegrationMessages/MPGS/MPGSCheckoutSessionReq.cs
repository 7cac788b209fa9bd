/*
 * A checkout session request with Interaction, CheckoutSessionOrder, and the capital Transaction,
 * which holds only a reference.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSCheckoutSessionReq : ExternalRequestBase
    {
        public string apiOperation { get; set; }
        public Interaction interaction { get; set; }
        public CheckoutSessionOrder order { get; set; }
        public Transaction transaction { get; set; }
    }
}
