using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ThreeDSServer
{
    /// <summary>
    /// Asks the 3-D Secure server for a transaction of the merchant, signed as its creation is (merchant and local time)
    /// </summary>
    public class Fetch3DSTxnReq
    {
        public long TxnId { get; set; }
        public string MerchantID { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string SecureHash { get; set; }
    }
}
