/*
 * The source of funds for a magnetic capture: a type string and a ProvidedMagneticCaptureReq.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class SourceOfFundsMagneticCaptureReq
    {
        public ProvidedMagneticCaptureReq provided { get; set; }
        public string type { get; set; }
    }
}
