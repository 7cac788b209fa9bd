/*
 * Cancellation request naming an order by its numeric OrderId and string OrderKey, with an
 * OrderPaymentStatus value.
 */
using Common.Constants;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class CancelPaymentOrderExReq
    {
        public long OrderId { get; set; }
        public string OrderKey { get; set; }
        public OrderPaymentStatus Status { get; set; }
    }
}
