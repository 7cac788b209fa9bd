/*
 * Response with a total invoice count plus paid and not-paid counts and amounts. Each is set
 * independently, so the parts need not sum to TotalCountInvoices.
 */
using Framework.Definitions.YallaBill;

namespace Common.Message.YallaBillMessages.InvoiceCloudMessages
{
    public class FetchMerchantDashboardRes : YallaBillResponseBase
    {
        public decimal TotalAmountNotPaid { get; set; }
        public decimal TotalAmountPaid { get; set; }
        public int TotalCountInvoices { get; set; }
        public int TotalCountNotPaid { get; set; }
        public int TotalCountPaid { get; set; }
    }
}
