/*
 * Request naming an order by its OrderKey string, with MerchantId and TerminalId held as decimals.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SendOrderReminderReq : YallaBillRequestBase
    {
        public decimal MerchantId { get; set; }
        public decimal TerminalId { get; set; }
        public string OrderKey { get; set; }
    }
}
