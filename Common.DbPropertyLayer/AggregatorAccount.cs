namespace Common.DbPropertyLayer
{
    /// <summary>
    /// The account of a merchant that is an aggregator
    /// </summary>
    public class AggregatorAccount
    {
        public long Id { get; set; }
        public string AccountId { get; set; }
        public string AccountName { get; set; }
    }
}
