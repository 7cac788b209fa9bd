using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The 3-D Secure transaction: its status (InProgress, Authenticated, Failed, Completed), the authentication's result and,
    /// once paid, the payment (SystemReference) and whether it was approved
    /// </summary>
    public class Fetch3DTransactionRes : PayLinkResponseBase
    {
        public string Status { get; set; }
        public string ThreeDSStatus { get; set; }
        public string ECI { get; set; }
        public string ThreeDSXID { get; set; }
        public string AmountTrxn { get; set; }
        public string CurrencyCodeTrxn { get; set; }
        public string MerchantReference { get; set; }
        public bool IsPaid { get; set; }
        public long SystemReference { get; set; }
    }
}
