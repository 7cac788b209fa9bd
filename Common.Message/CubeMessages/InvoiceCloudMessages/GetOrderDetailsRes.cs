/*
 * Response giving one pay-link order's details on the terminal-facing response base: the amount
 * and currency, the status id and name, whether it is paid, the payments made against the allowed
 * maximum, the payer, the biller reference and an optional expiry.
 */
using Common.Message.CubeMessages;
using System;

namespace Common.Message.CubeMessages.InvoiceCloudMessages
{
    /// <summary>
    /// The order's details at the invoice cloud
    /// </summary>
    public class GetOrderDetailsRes : CubeTerminalResponseBase
    {
        public long OrderId { get; set; }
        public string OrderKey { get; set; }
        public decimal Amount { get; set; }
        public long Currency { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
        public bool IsPaid { get; set; }
        public int NumberOfPayment { get; set; }
        public int MaxNumberOfPayment { get; set; }
        public string PayerName { get; set; }
        public string BillerRefNumber { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
    }
}
