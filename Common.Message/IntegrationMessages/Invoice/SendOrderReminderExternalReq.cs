/*
 * Requests a reminder for the order with this OrderKey, giving decimal merchant and terminal ids
 * and two flags.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class SendOrderReminderExternalReq
    {
        public bool IsmVisa { get; set; }
        public bool IsTahweel { get; set; }
        public decimal MerchantId { get; set; }
        public string OrderKey { get; set; }
        public decimal TerminalId { get; set; }
    }
}
