/*
 * Holds an order-status reply: Success, Message, OrderKey, MerchantReference, an int currency, and
 * the status both as text and as a long code.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class OrderStatusInqExRes
    {
        public string MerchantReference { get; set; }
        public string Message { get; set; }
        public int OrderCurrency { get; set; }
        public string OrderKey { get; set; }
        public string OrderStatus { get; set; }
        public long OrderStatusCode { get; set; }
        public bool Success { get; set; }
    }
}
