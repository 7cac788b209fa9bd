using System;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A pushed order: its amount, currency, reference, status (NEW, Paid, Cancelled), expiry and the sale that paid it
    /// </summary>
    public class PushOrderDetailsRes : PayLinkResponseBase
    {
        public long PushOrderId { get; set; }
        public decimal Amount { get; set; }
        public int Currency { get; set; }
        public string MerchantReference { get; set; }
        public string Status { get; set; }
        public DateTime ExpiryDateTime { get; set; }
        public DateTime? CreationTime { get; set; }
        public long? TxnId { get; set; }
    }
}
