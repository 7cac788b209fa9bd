/*
 * Holds the AuthenticationRedirect for MPGS3DSCheckSReq.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class ThreeDSecure
    {
        public AuthenticationRedirect authenticationRedirect { get; set; }
    }
}
