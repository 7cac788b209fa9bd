using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Pays the card payment of a 3-D Secure transaction once its payer authenticated
    /// </summary>
    public class Process3DSTransactionReq : PayLinkRequestBase
    {
        public long ThreeDSTxnId { get; set; }
    }
}
