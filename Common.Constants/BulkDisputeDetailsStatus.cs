namespace Common.Constants
{
    /// <summary>
    /// A bulk dispute row as its save reads and sets it: the rows that the validation found wrong are Invalid
    /// </summary>
    public enum BulkDisputeDetailsStatus
    {
        Initial = 0,
        Invalid = BulkDisputeDetailEnum.New,
        Sent = 3,
        Successful = 4,
        Failed = 5,
    }
}
