/*
 * Checkout interaction settings: an operation name and a returnUrl, both strings.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Interaction
    {
        public string operation { get; set; }
        public string returnUrl { get; set; }
    }
}
