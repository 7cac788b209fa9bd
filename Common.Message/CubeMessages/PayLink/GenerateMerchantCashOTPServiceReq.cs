using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for the OTP that confirms a cash payment of the amount (smallest unit), sent to the merchant's mobile
    /// </summary>
    public class GenerateMerchantCashOTPServiceReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string CurrencyCodeTrxn { get; set; }
    }
}
