/*
 * Request naming an order by a long Id, with a decimal MerchantId and TerminalId.
 * GetOrderDetailsRequest has the same shape but a string Id.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class FetchOrderDetailsRequest : YallaBillRequestBase
    {
        public long Id { get; set; }
        public decimal MerchantId { get; set; }
        public decimal TerminalId { get; set; }
    }
}
