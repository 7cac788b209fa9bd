/*
 * Dashboard request; merchant and terminal ids are typed decimal here.
 */
namespace Common.Message.IntegrationMessages.Invoice
{
    public class FetchMerchantDashboardExternalReq
    {
        public decimal MerchantId { get; set; }
        public decimal TerminalId { get; set; }
    }
}
