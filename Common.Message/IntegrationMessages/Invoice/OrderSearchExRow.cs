/*
 * Each row carries the order's id and key, its amount as a decimal and as text in FormatedAmount,
 * its status as code and text, and its payment counts.
 */
using System;

namespace Common.Message.IntegrationMessages.Invoice
{
    /// <summary>
    /// An order, as the invoice cloud lists it in a search
    /// </summary>
    public class OrderSearchExRow
    {
        public long Id { get; set; }
        public string OrderKey { get; set; }
        public decimal Amount { get; set; }
        public string FormatedAmount { get; set; }
        public string BillerRefNumber { get; set; }
        public string PayerName { get; set; }
        public int PaymentMethod { get; set; }
        public decimal TerminalId { get; set; }
        public DateTime? InsertionDateTime { get; set; }
        public DateTime? DateTimeFirstlyOpened { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
        /// <summary>
        /// MaxNumberOfPayment may be null, while NumberOfPayment is a plain int starting at 0.
        /// </summary>
        public int? MaxNumberOfPayment { get; set; }
        public int NumberOfPayment { get; set; }
        /// <summary>
        /// An int here, but a long in OrderDetailsInqExternalRes.
        /// </summary>
        public int Currency { get; set; }
        public string DecimalFraction { get; set; }
    }
}
