using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The transfer: the wallet system's transaction and the two stored transactions (the sender's and the receiver's)
    /// </summary>
    public class SendM2MRes : PayLinkResponseBase
    {
        public string ExternalTxnId { get; set; }
        public long SystemReference { get; set; }
        public long ReceiverSystemReference { get; set; }
    }
}
