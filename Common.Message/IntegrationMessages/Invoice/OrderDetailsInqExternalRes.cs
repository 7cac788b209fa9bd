/*
 * Holds one order's details from a details inquiry: Success and Message, then the order's ids,
 * amount, currency, dates, payer, merchant, terminal, payment counts and status, with no checks
 * between them.
 */
using System;

namespace Common.Message.IntegrationMessages.Invoice
{
    public class OrderDetailsInqExternalRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public long Id { get; set; }
        public string OrderKey { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Currency is a long here but an int in OrderSearchExRow, so large values would not fit
        /// there.
        /// </summary>
        public long Currency { get; set; }
        public string BillerRefNumber { get; set; }
        public string CallBackURL { get; set; }
        /// <summary>
        /// The date properties are nullable, so an unset date stays null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? CreationTime { get; set; }
        public DateTime? InsertionDate { get; set; }
        public DateTime? ExpiryDateTime { get; set; }
        public DateTime? PreferredDate { get; set; }
        public DateTime? OpenedOn { get; set; }
        public string Description { get; set; }
        public string Notes { get; set; }
        public bool IsPaid { get; set; }
        /// <summary>
        /// A plain int that reads 0 when unset, unlike the nullable MaxNumberOfPayment of
        /// OrderSearchExRow.
        /// </summary>
        public int MaxNumberOfPayment { get; set; }
        public int NumberOfPayment { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public decimal TerminalId { get; set; }
        public string TerminalPublicKey { get; set; }
        public int NotificationMethod { get; set; }
        public string NotificationValue { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
        public string PayerName { get; set; }
        public string PayerAddress { get; set; }
        public int PaymentMethod { get; set; }
        public string LastSeen { get; set; }
    }
}
