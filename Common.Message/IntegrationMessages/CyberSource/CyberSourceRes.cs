using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.CyberSource
{
    public class CyberSourceRes : ExternalResponseBase
    {
        public string ClientReferenceCode { get; set; }
        public string ClientReferenceTransactionId { get; set; }
        public string Response { get; set; }
    }
}
