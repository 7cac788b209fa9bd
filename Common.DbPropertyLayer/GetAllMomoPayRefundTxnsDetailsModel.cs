namespace Common.DbPropertyLayer
{
    /// <summary>
    /// The filter and page of a MoMo Pay refund details search
    /// </summary>
    public class GetAllMomoPayRefundTxnsDetailsModel
    {
        public long? MasterTransactionId { get; set; }
        public long? TransactionId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
