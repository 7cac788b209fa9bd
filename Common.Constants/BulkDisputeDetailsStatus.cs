namespace Common.Constants
{
    public enum BulkDisputeDetailsStatus
    {
        Failed,
        Initial,
        Invalid,
        Sent,
        Successful,
    }
}
