using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Where a registration (RegisterMerchant) stands
    /// </summary>
    public class NewMerchantInquiryReq : PayLinkRequestBase
    {
        public long PipelineId { get; set; }
    }
}
