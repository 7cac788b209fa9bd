namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A merchant's transaction limits, in its currency's units: one transaction's least and most, and the most of a
    /// day's transactions (amount and count) and of a month's
    /// </summary>
    public class TransactionLimit
    {
        public int Id { get; set; }
        public decimal? MaxTxnLimit { get; set; }
        public decimal? MinTxnAmount { get; set; }
        public decimal? DailyLimitAmount { get; set; }
        public int? MaxTxnCountDay { get; set; }
        public decimal? MonthlyLimitAmount { get; set; }
    }
}
