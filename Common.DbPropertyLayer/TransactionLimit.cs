namespace Common.DbPropertyLayer
{
    /// <summary>
    /// The most a merchant's transaction may be
    /// </summary>
    public class TransactionLimit
    {
        public int Id { get; set; }
        public decimal? MaxTransactionAmount { get; set; }
    }
}
