using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.Message.IntegrationMessages.EPG
{
    /// <summary>
    /// The EPG's answer: its body (Response), e.g. {"Transaction":{"ResponseCode":"0",…}}
    /// </summary>
    public class EPGRes : ExternalResponseBase
    {
        public string Response { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
