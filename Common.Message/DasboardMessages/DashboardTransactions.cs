namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// The transactions of a period in a currency: all, the approved ones, and the approved sales (refunds left out) with their amount in the currency's smallest unit
    /// </summary>
    public class DashboardTransactions
    {
        public int? CurrencyId { get; set; }
        public int TransactionsCount { get; set; }
        public int ApprovedCount { get; set; }
        public int SalesCount { get; set; }
        public decimal SalesAmount { get; set; }
    }
}
