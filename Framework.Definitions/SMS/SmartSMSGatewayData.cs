/*
 * The data part of a gateway response, holding its status text.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.SMS
{
    public class SmartSMSGatewayData
    {
        public string status { get; set; }
    }
}
