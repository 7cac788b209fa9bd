using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Starts a payment from a customer's wallet (its mobile) to the merchant's: the wallet system sends the customer an OTP
    /// </summary>
    public class SendMobilePayOTPReq : PayLinkRequestBase
    {
        public string CustomerMobile { get; set; }
        public long AmountTrxn { get; set; }
    }
}
