using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ThreeDSServer
{
    /// <summary>
    /// A 3-D Secure transaction as the server keeps it: the request it was opened with, its status (ThreeDSTxnStatus), the
    /// authentication's result (status Y or N, ECI, XID, the authentication value) and the payment made with it
    /// </summary>
    public class Fetch3DSTxnRes
    {
        public string Message { get; set; }
        public SuccessEnum Success { get; set; }
        public long TxnId { get; set; }
        public Guid TxnGuid { get; set; }
        public string MerchantID { get; set; }
        public int TxnStatus { get; set; }
        public decimal? Amount { get; set; }
        public int Currency { get; set; }
        public string MerchTxnRef { get; set; }
        public string OriginalRequest { get; set; }
        public string ThreeDSStatus { get; set; }
        public string ECI { get; set; }
        public string ThreeDSXID { get; set; }
        public string VerToken { get; set; }
        public long SystemReference { get; set; }
    }
}
