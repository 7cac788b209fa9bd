/*
 * Confirmation answer with a Success flag and a message string.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class ConfirmPaymentOrderExternalRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
