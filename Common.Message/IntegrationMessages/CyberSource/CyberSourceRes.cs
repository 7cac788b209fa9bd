using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Common.Message.IntegrationMessages.CyberSource
{
    /// <summary>
    /// The CyberSource host's answer: its body (Response, null where none came) and the references the request carried
    /// </summary>
    public class CyberSourceRes : ExternalResponseBase
    {
        public string ClientReferenceCode { get; set; }
        public string ClientReferenceTransactionId { get; set; }
        public string Response { get; set; }

        /// <summary>
        /// As JSON: ExecuteTransaction logs it and reads it back (TransactionSearch)
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
