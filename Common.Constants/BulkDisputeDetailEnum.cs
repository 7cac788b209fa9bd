namespace Common.Constants
{
    public enum BulkDisputeDetailEnum
    {
        Ignore,
        New,
    }
}
