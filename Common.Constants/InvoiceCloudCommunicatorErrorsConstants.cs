/*
 * Holds readable error texts for the invoice cloud order checks. They cover a bad order id or
 * payment order id, a bad amount, merchant id, terminal id or request, an inactive terminal, and a
 * terminal with no enabled payment channel. Each value is already a sentence, so it can be shown
 * unchanged.
 */
namespace Common.Constants
{
    public static class InvoiceCloudCommunicatorErrorsConstants
    {
        public const string InvalidConfirmPaymentOrderId = "Invalid order id";
        public const string InvalidFetchOrderDetailsPoid = "Invalid payment order id";
        public const string InvalidInitiateOrderAmount = "Invalid order amount";
        public const string InvalidInitiateOrderMerchantId = "Invalid merchant id";
        public const string InvalidInitiateOrderRequest = "Invalid order request";
        public const string InvalidInitiateOrderTerminalId = "Invalid terminal id";
        public const string PaymentChannelsDisabled = "No payment channel is enabled for the terminal";
        public const string TerminalIsInactive = "The terminal is inactive";
    }
}
