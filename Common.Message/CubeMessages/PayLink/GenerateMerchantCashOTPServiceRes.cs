using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Where the OTP went (the merchant's mobile, masked) and until when it holds (yyMMddHHmmss)
    /// </summary>
    public class GenerateMerchantCashOTPServiceRes : PayLinkResponseBase
    {
        public string Mobile { get; set; }
        public string ValidUntil { get; set; }
    }
}
