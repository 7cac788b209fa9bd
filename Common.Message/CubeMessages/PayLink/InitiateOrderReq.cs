using System;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Asks for a pay-link order of the merchant's terminal at the invoice cloud: its amount (in the currency's major unit), payer, notification and expiry
    /// </summary>
    public class InitiateOrderReq : PayLinkRequestBase
    {
        public decimal Amount { get; set; }
        public long Currency { get; set; }
        public string MerchantReference { get; set; }
        public string PayerName { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
        public int? MaxNumberOfPayment { get; set; }
        public int NotificationMethod { get; set; }
        public string NotificationValue { get; set; }
        public string CallBackUrl { get; set; }
    }
}
