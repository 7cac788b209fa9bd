/*
 * Holds the responseUrl string, reached through ThreeDSecure.authenticationRedirect.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class AuthenticationRedirect
    {
        public string responseUrl { get; set; }
    }
}
