using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The merchant session that Apple Pay's session service answered, as JSON, for the page to hand to Apple Pay JS
    /// </summary>
    public class ApplePayStartSessionRes : PayLinkResponseBase
    {
        public string MerchantSession { get; set; }
    }
}
