/*
 * Holds a payment search reply: Success, Message, and OrderPaymentSearchExRow rows, null until
 * assigned.
 */
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class OrderPaymentsSearchExRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public List<OrderPaymentSearchExRow> OrderPaymentsList { get; set; }
    }
}
