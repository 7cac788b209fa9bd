namespace Common.Message.IntegrationMessages.Invoice
{
    /// <summary>
    /// Asks the invoice cloud for the payments of the merchant's order Id
    /// </summary>
    public class OrderPaymentsSearchExReq
    {
        public long Id { get; set; }
        public decimal MerchantId { get; set; }
    }
}
