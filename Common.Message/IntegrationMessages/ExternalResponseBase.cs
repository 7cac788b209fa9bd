/*
 * Base for external responses: every derived answer carries a RoutingResult.
 */
using Common.Constants;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class ExternalResponseBase
    {
        public RoutingResult RoutingResult { get; set; }
    }
}
