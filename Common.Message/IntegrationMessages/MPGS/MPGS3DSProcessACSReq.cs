/*
 * A request that adds only an apiOperation string to ExternalRequestBase.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGS3DSProcessACSReq : ExternalRequestBase
    {
        public string apiOperation { get; set; }
    }
}
