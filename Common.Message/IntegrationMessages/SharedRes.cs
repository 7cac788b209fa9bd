/*
 * Extends ExternalResponseBase with an HTTP status code, which stays null when none is set, and
 * the response as a string.
 */
using Common.Message.IntegrationMessages;
using SOLRANEX.HostsCommunicatorEngine;
using System.Net;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class SharedRes : ExternalResponseBase
    {
        public HttpStatusCode? ResponseCode { get; set; }
        public string ResponseStr { get; set; }
    }
}
