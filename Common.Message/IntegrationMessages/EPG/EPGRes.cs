using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.EPG
{
    public class EPGRes : ExternalResponseBase
    {
        public string Response { get; set; }
    }
}
