using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    /// <summary>
    /// The merchant's sale delivered: its transfer after delivery is made now
    /// </summary>
    public class MomoPayTransferAfterDeliveryServiceReq : PayLinkRequestBase
    {
        public long TransactionId { get; set; }
    }
}
