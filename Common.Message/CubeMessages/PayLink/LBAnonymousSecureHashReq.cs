using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The pay-link page's (lightbox's) request for the merchant's secure hash of a request it makes for the merchant: the
    /// page signs this one with its channel (ClientId); the hash covers the merchant, the terminal, the local time and the fields given
    /// </summary>
    public class LBAnonymousSecureHashReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string MerchantReference { get; set; }
        public string OrderId { get; set; }
    }
}
