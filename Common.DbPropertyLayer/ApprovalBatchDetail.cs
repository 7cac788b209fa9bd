namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An AMS transaction that a settlement or suspect batch holds
    /// </summary>
    public class ApprovalBatchDetail
    {
        public long ID { get; set; }
        public long BatchId { get; set; }
        public int AMSTransactionId { get; set; }
        public int StatusId { get; set; }
    }
}
