/*
 * Answers a RegisterMerchantReq with the pay-link result and a PipelineId.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class RegisterMerchantRes : PayLinkResponseBase
    {
        public long PipelineId { get; set; }
    }
}
