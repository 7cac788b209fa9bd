/*
 * Request naming an order by a long Id and a merchant by a decimal MerchantId.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class SearchPayLinkOrderPaymentReq : YallaBillRequestBase
    {
        public long Id { get; set; }
        public decimal MerchantId { get; set; }
    }
}
