namespace Common.Constants
{
    public enum BulkDisputeMasterStatus
    {
        Completed,
        Error,
        Failed,
        Finished,
        Sent,
        Validated,
        Verified,
    }
}
