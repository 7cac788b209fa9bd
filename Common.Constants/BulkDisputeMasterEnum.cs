namespace Common.Constants
{
    public enum BulkDisputeMasterEnum
    {
        Faild,
        IgnorePartialy,
        New,
        Reject,
        Success,
    }
}
