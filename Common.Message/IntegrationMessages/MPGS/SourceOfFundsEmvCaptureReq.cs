/*
 * The source of funds for an EMV capture: a type string and a ProvidedEmvCaptureReq.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class SourceOfFundsEmvCaptureReq
    {
        public ProvidedEmvCaptureReq provided { get; set; }
        public string type { get; set; }
    }
}
