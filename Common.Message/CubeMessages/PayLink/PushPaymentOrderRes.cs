using System;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The pushed order's id (the PushOrderId of the terminal's sale that pays it) and expiry
    /// </summary>
    public class PushPaymentOrderRes : PayLinkResponseBase
    {
        public long PushOrderId { get; set; }
        public DateTime ExpiryDateTime { get; set; }
    }
}
