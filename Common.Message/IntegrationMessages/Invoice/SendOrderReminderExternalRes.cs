/*
 * Holds a reminder reply as a Success flag and Message text.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class SendOrderReminderExternalRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
