using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Ends a customer's wallet payment with the OTP that the customer was sent
    /// </summary>
    public class CheckMobilePayOTPReq : PayLinkRequestBase
    {
        public long TxnId { get; set; }
        public string OTP { get; set; }
    }
}
