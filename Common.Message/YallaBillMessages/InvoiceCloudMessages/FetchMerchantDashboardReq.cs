/*
 * Request naming a merchant and a terminal, both held as decimals rather than integers.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class FetchMerchantDashboardReq : YallaBillRequestBase
    {
        public decimal MerchantId { get; set; }
        public decimal TerminalId { get; set; }
    }
}
