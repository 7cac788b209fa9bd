/*
 * Request carrying one auth token string to be checked.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Identity
{
    public class CheckTokenRequest
    {
        public string AuthToken { get; set; }
    }
}
