namespace Common.Message.IntegrationMessages.Invoice
{
    /// <summary>
    /// Asks the invoice cloud for one order: by OrderId or POID (the payment order id), or by OrderKey
    /// </summary>
    public class OrderDetailsInqExternalReq
    {
        public bool IncludeExpired { get; set; }
        public long OrderId { get; set; }
        public string POID { get; set; }
        public string OrderKey { get; set; }
        public bool IgnoreVisitLog { get; set; }
        public long MerchantId { get; set; }
    }
}
