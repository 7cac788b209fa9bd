using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The merchant validation that Apple Pay JS asks for: its validation URL and the page's domain
    /// </summary>
    public class ApplePayStartSessionReq : PayLinkRequestBase
    {
        public string ValidationURL { get; set; }
        public string DomainName { get; set; }
    }
}
