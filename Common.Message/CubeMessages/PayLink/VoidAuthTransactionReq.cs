using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Voids a card payment or authorization of the merchant (its SystemReference, else its NetworkReference)
    /// </summary>
    public class VoidAuthTransactionReq : PayLinkRequestBase
    {
        public long SystemReference { get; set; }
        public string NetworkReference { get; set; }
    }
}
