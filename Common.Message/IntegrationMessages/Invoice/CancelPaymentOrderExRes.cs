/*
 * Cancellation answer: a Success flag, false by default, and a message.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class CancelPaymentOrderExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
