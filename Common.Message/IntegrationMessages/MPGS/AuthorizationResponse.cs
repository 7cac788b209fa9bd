/*
 * Holds one responseCode string, read through MPGSRes.authorizationResponse.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class AuthorizationResponse
    {
        public string responseCode { get; set; }
    }
}
