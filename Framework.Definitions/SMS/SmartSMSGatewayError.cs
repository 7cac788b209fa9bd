/*
 * One error entry of a gateway response, carrying its title.
 */
using System;
using System.Collections.Generic;

namespace Framework.Definitions.SMS
{
    public class SmartSMSGatewayError
    {
        public string title { get; set; }
    }
}
