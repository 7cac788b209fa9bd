namespace Common.Message.IntegrationMessages.Invoice
{
    public class ConfirmPaymentOrderExternalReq
    {
        public string OrderId { get; set; }
        public string BraroNiaTxnSource { get; set; }
        public string PaymentRefNumber { get; set; }
    }
}
