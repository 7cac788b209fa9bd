/*
 * Holds an order-creation answer: Success, Message, the order's id, key, URL and status, and a
 * nullable MaxNumberOfPayment.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class InitiateOrderExternalRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public long OrderId { get; set; }
        public string OrderKey { get; set; }
        public string OrderURL { get; set; }
        public string OrderStatus { get; set; }
        public int? MaxNumberOfPayment { get; set; }
    }
}
