namespace Common.DbPropertyLayer
{
    /// <summary>
    /// What was refunded of a transaction so far (RunningDR), by how many refunds
    /// </summary>
    public class RefundShadowBalance
    {
        public long Id { get; set; }
        public long TxnId { get; set; }
        public decimal RunningDR { get; set; }
        public int RunningDRCount { get; set; }
    }
}
