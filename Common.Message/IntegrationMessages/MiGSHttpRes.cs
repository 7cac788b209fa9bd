/*
 * Holds the reply as a string array plus a RoutingResult.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class MiGSHttpRes : ExternalResponseBase
    {
        public string[] MiGSResponse { get; set; }
        public RoutingResult RoutingResult { get; set; }
    }
}
