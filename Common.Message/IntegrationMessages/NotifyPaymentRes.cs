/*
 * Carries nothing but a flag saying whether the payment notification succeeded.
 */
namespace Common.Message.IntegrationMessages
{
    public class NotifyPaymentRes
    {
        public bool Success { get; set; }
    }
}
