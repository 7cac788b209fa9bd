/*
 * A gateway response: its data object and its list of error entries, either of which may be null.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.SMS
{
    public class SmartSMSGatewayResponse
    {
        public SmartSMSGatewayData data { get; set; }
        public List<SmartSMSGatewayError> errors { get; set; }
    }
}
