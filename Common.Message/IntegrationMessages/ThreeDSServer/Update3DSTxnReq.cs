using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ThreeDSServer
{
    /// <summary>
    /// Sets a 3-D Secure transaction's status (ThreeDSTxnStatus) and the payment made with it, signed as its creation is
    /// </summary>
    public class Update3DSTxnReq
    {
        public long TxnId { get; set; }
        public int TxnStatus { get; set; }
        public long SystemReference { get; set; }
        public string MerchantID { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string SecureHash { get; set; }
    }
}
