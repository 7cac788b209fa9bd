/*
 * Plain data object for one row of a payment order search, carried in SearchPayLinkOrderRes's
 * list. MaxNumberOfPayment is a nullable int while NumberOfPayment is a plain int, so only the
 * maximum can be absent. DecimalFraction is held as a string next to the decimal Amount.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages.InvoiceCloudMessages
{
    public class PaymentOrderSearchModel
    {
        public decimal Amount { get; set; }
        public string BillerRefNumber { get; set; }
        public int Currency { get; set; }
        public DateTime? DateTimeFirstlyOpened { get; set; }
        public string DecimalFraction { get; set; }
        public long Id { get; set; }
        public DateTime? InsertionDateTime { get; set; }
        public int? MaxNumberOfPayment { get; set; }
        public int NumberOfPayment { get; set; }
        public string OrderKey { get; set; }
        public string OrderStatus { get; set; }
        public string PayerName { get; set; }
        public int PaymentMethod { get; set; }
        public decimal TerminalId { get; set; }
    }
}
