using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A cash payment that the merchant took: its amount in the currency's smallest unit and the OTP that GenerateMerchantCashOTP
    /// sent the merchant for it
    /// </summary>
    public class PayByCashReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string CurrencyCodeTrxn { get; set; }
        public string MerchantReference { get; set; }
        public string PayerName { get; set; }
        public string PayerMobile { get; set; }
        public string OTP { get; set; }
    }
}
