using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The 3-D Secure transaction that the 3-D Secure server opened (its id and guid) and the page where the payer authenticates
    /// </summary>
    public class Compose3DSTransactionRes : PayLinkResponseBase
    {
        public long ThreeDSTxnId { get; set; }
        public string TxnGuid { get; set; }
        public string AuthenticationUrl { get; set; }
    }
}
