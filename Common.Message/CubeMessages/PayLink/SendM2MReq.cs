using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A transfer from the merchant's wallet to another wallet merchant's (ReceiverMerchantId): its amount in the smallest unit
    /// </summary>
    public class SendM2MReq : PayLinkRequestBase
    {
        public string ReceiverMerchantId { get; set; }
        public string AmountTrxn { get; set; }
        public string Description { get; set; }
    }
}
