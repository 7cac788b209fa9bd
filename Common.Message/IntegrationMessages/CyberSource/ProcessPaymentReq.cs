using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.CyberSource
{
    public class ProcessPaymentReq : ExternalRequestBase
    {
        public ClientReferenceInformation clientReferenceInformation { get; set; }
    }
}
