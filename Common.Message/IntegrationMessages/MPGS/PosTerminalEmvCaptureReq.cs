/*
 * Terminal data for MPGSEmvCaptureReq in which every field is a string, including attended and
 * lane. Flags and numbers are therefore kept exactly as the caller formats them.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class PosTerminalEmvCaptureReq
    {
        public string onlineReasonCode { get; set; }
        public string serialNumber { get; set; }
        public string authorizationMethod { get; set; }
        public string attended { get; set; }
        public string cardPresenceCapability { get; set; }
        public string inputCapability { get; set; }
        public string lane { get; set; }
        public string location { get; set; }
        public string panEntryMode { get; set; }
    }
}
