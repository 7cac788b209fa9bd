/*
 * Uses key and value pairs rather than a dictionary, so repeated keys can be carried.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class MiGSHttpReq : ExternalRequestBase
    {
        public IEnumerable<KeyValuePair<string, string>> MiGSRequest { get; set; }
    }
}
