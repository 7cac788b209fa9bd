/*
 * Browser data for Device, all as strings. The window size property starts with an underscore
 * because a C# name cannot begin with a digit.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class BrowserDetails
    {
        public string _3DSecureChallengeWindowSize { get; set; }
        public string acceptHeaders { get; set; }
        public string colorDepth { get; set; }
        public string javaEnabled { get; set; }
        public string language { get; set; }
        public string screenHeight { get; set; }
        public string screenWidth { get; set; }
        public string timeZone { get; set; }
    }
}
