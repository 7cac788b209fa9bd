/*
 * Request naming an order by both a long OrderId and an OrderKey string, with an
 * OrderPaymentStatus Status.
 */
using Common.Constants;
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class CancelPaymentOrderReq : YallaBillRequestBase
    {
        public long OrderId { get; set; }
        public string OrderKey { get; set; }
        public OrderPaymentStatus Status { get; set; }
    }
}
