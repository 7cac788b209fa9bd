/*
 * Confirmation of an order's payment; OrderId is a string here, unlike the long OrderId of the
 * cancel request, alongside payment references, method, receipt and email.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class ConfirmPaymentOrderExternalReq
    {
        public string OrderId { get; set; }
        public string BraroNiaTxnSource { get; set; }
        public string PaymentRefNumber { get; set; }
        public long BraroNiaRefNo { get; set; }
        public string MerchantEmail { get; set; }
        public string PaymentMethod { get; set; }
        public string ReceiptNo { get; set; }
    }
}
