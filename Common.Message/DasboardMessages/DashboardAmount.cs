namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// The approved sales (refunds left out) of a currency: their count and amount in the currency's major unit
    /// </summary>
    public class DashboardAmount
    {
        public int? CurrencyId { get; set; }
        public int Count { get; set; }
        public decimal Amount { get; set; }
    }
}
