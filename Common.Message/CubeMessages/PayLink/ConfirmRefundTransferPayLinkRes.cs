using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The refund as the host answered it (SystemReference: the stored refund)
    /// </summary>
    public class ConfirmRefundTransferPayLinkRes : PayLinkResponseBase
    {
        public string AuthCode { get; set; }
        public string NetworkReference { get; set; }
        public long OriginalSystemReference { get; set; }
        public long SystemReference { get; set; }
    }
}
