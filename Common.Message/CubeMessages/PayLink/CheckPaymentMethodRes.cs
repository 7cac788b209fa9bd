using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// How the merchant's customers may pay: by card (its card host; whether 3-D Secure is asked, whether a payment is an
    /// authorization to capture, whether cards may be kept), by wallet QR, MoMo Pay, Benefit, Apple Pay, Samsung Pay
    /// </summary>
    public class CheckPaymentMethodRes : PayLinkResponseBase
    {
        public bool IsCard { get; set; }
        public bool Enforce3DSecure { get; set; }
        public bool IsAuthCapture { get; set; }
        public bool IsTokenized { get; set; }
        public bool IsWallet { get; set; }
        public bool IsMoMoPay { get; set; }
        public bool IsBenefit { get; set; }
        public bool IsApplePay { get; set; }
        public bool IsSamsungPay { get; set; }
    }
}
