/*
 * Dashboard answer: decimal paid and unpaid totals with matching int counts, plus
 * TotalCountInvoices; the class holds these as set and checks no sum between them.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class FetchMerchantDashboardExternalRes
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public decimal TotalAmountNotPaid { get; set; }
        public decimal TotalAmountPaid { get; set; }
        public int TotalCountInvoices { get; set; }
        public int TotalCountNotPaid { get; set; }
        public int TotalCountPaid { get; set; }
    }
}
