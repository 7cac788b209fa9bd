using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The customer's session and until when it holds
    /// </summary>
    public class GetSessionForCustomerRes : PayLinkResponseBase
    {
        public string SessionId { get; set; }
        public string ExpiryDate { get; set; }
    }
}
