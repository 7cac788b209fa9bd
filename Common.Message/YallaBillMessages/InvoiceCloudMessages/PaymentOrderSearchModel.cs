/*
 * Plain row model listed by SearchPayLinkOrderRes. It holds an order's id and key, raw and
 * formatted amount, payer, status id and text, timestamps, and payment counts.
 */
using System;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    /// <summary>
    /// An order found by SearchPayLinkOrder
    /// </summary>
    public class PaymentOrderSearchModel
    {
        public long Id { get; set; }
        public string OrderKey { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Text form of Amount; the two are set separately, so nothing here keeps them in step.
        /// </summary>
        public string FormatedAmount { get; set; }
        public string BillerRefNumber { get; set; }
        public string PayerName { get; set; }
        public int PaymentMethod { get; set; }
        public decimal TerminalId { get; set; }
        /// <summary>
        /// Nullable, like DateTimeFirstlyOpened, so an unset time stays null instead of a default
        /// date.
        /// </summary>
        public DateTime? InsertionDateTime { get; set; }
        public DateTime? DateTimeFirstlyOpened { get; set; }
        public int OrderStatusId { get; set; }
        public string OrderStatus { get; set; }
        /// <summary>
        /// Nullable, unlike NumberOfPayment, so a null maximum stays distinct from 0.
        /// </summary>
        public int? MaxNumberOfPayment { get; set; }
        public int NumberOfPayment { get; set; }
    }
}
