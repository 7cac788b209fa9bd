namespace Common.Constants
{
    /// <summary>
    /// The state of an approval pipeline row: submitted (pending, 0, as RegisterMerchant writes it and FetchMerchant reads
    /// ApprovalPipelinesStatusEnum.PENDING), then approved or rejected by a checker
    /// </summary>
    public enum PipelineStatus
    {
        Submitted = 0,
        Pending = Submitted,
        Approved = 2,
        Rejected = 3,
    }
}
