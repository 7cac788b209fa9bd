using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The additional data (EMVCo tag 62) of the QR code that paid the merchant's transaction
    /// </summary>
    public class GetAdditionalDataReq : PayLinkRequestBase
    {
        public long TransactionId { get; set; }
    }
}
