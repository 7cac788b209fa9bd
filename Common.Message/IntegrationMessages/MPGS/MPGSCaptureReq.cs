/*
 * A capture request: apiOperation and a lower-case transaction, which is a different type from
 * Transaction.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSCaptureReq : ExternalRequestBase
    {
        public string apiOperation { get; set; }
        public transaction transaction { get; set; }
    }
}
