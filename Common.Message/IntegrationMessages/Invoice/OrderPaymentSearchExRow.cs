using System;

namespace Common.Message.IntegrationMessages.Invoice
{
    /// <summary>
    /// A payment made on an order, as the invoice cloud lists it
    /// </summary>
    public class OrderPaymentSearchExRow
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public DateTime? TransactionDateTime { get; set; }
        public decimal Amount { get; set; }
        public long? CurrencyId { get; set; }
        public string FormattedAmount { get; set; }
        public int PaymentMethod { get; set; }
        public string TransactionReference { get; set; }
        public string Status { get; set; }
    }
}
