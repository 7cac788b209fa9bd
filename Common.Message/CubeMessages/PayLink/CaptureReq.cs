using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Captures an authorization of the merchant (its SystemReference, else its NetworkReference): the amount in the currency's
    /// smallest unit, the authorized amount where none is given
    /// </summary>
    public class CaptureReq : PayLinkRequestBase
    {
        public long SystemReference { get; set; }
        public string NetworkReference { get; set; }
        public string AmountTrxn { get; set; }
    }
}
