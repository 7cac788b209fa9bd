namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Tells that a pay-link order of the merchant's pay-on-delivery terminal was paid at its delivery, under the payment's reference
    /// </summary>
    public class PayOnDeliveryRequest : PayLinkRequestBase
    {
        public long OrderId { get; set; }
        public string PaymentRefNumber { get; set; }
    }
}
