using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The merchant's secure hash of the request
    /// </summary>
    public class LBAnonymousSecureHashRes : PayLinkResponseBase
    {
        public string SecureHash { get; set; }
    }
}
