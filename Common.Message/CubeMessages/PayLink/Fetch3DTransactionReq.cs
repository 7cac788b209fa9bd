using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for a 3-D Secure transaction of the merchant
    /// </summary>
    public class Fetch3DTransactionReq : PayLinkRequestBase
    {
        public long ThreeDSTxnId { get; set; }
    }
}
