namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The counts and amounts (in the currency's smallest unit) of the batch's approved sales and refunds not yet settled,
    /// and whether the batch is settled
    /// </summary>
    public class CheckBatchStatusRes : CubeTerminalResponseBase
    {
        public int SaleTotalCount { get; set; }
        public long SaleTotalAmount { get; set; }
        public int RefundTotalCount { get; set; }
        public long RefundTotalAmount { get; set; }
        public bool IsSettled { get; set; }
    }
}
