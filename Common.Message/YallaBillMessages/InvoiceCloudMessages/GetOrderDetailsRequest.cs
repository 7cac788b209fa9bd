/*
 * Same members as FetchOrderDetailsRequest, except that Id is a string, so it can hold non-numeric
 * keys.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class GetOrderDetailsRequest : YallaBillRequestBase
    {
        public string Id { get; set; }
        public decimal MerchantId { get; set; }
        public decimal TerminalId { get; set; }
    }
}
