using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A Benefit payment: without PaymentId it is started (its amount in the currency's smallest unit); with the PaymentId that
    /// Benefit gave the payer's return (and its TrackId) its result is asked of Benefit and stored
    /// </summary>
    public class PayByBenefitReq : PayLinkRequestBase
    {
        public string AmountTrxn { get; set; }
        public string CurrencyCodeTrxn { get; set; }
        public string MerchantReference { get; set; }
        public string ResponseURL { get; set; }
        public string PaymentId { get; set; }
        public string TrackId { get; set; }
    }
}
