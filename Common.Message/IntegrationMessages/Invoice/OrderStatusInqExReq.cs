/*
 * Asks for an order's status by OrderId, sending TxnDateTime and hmac as plain strings.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class OrderStatusInqExReq
    {
        public string hmac { get; set; }
        public long OrderId { get; set; }
        public string TxnDateTime { get; set; }
    }
}
