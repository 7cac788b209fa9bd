using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A Samsung Pay payment to open at Samsung Pay: its amount in the currency's smallest unit and where Samsung Pay returns
    /// </summary>
    public class InitiateSamsungPayReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string CurrencyCodeTrxn { get; set; }
        public string MerchantReference { get; set; }
        public string CallbackURL { get; set; }
    }
}
