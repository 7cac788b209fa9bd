/*
 * Base for UPG requests, carrying only the service URL string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class ExternalUPGRequestBase
    {
        public string ServiceURl { get; set; }
    }
}
