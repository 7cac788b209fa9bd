using System;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Pushes an order to the merchant's terminal for payment: its amount (in the currency's major unit), currency, merchant reference and expiry
    /// </summary>
    public class PushPaymentOrderReq : PayLinkRequestBase
    {
        public decimal Amount { get; set; }
        public int Currency { get; set; }
        public string MerchantReference { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
    }
}
