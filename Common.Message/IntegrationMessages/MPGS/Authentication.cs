/*
 * Authentication settings used by the payer-authentication requests: accepted versions, channel,
 * purpose and redirect URL, all strings.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Authentication
    {
        public string acceptVersions { get; set; }
        public string channel { get; set; }
        public string purpose { get; set; }
        public string redirectResponseUrl { get; set; }
    }
}
