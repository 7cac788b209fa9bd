namespace Common.Constants
{
    /// <summary>
    /// A bulk dispute file's status as its validation sets it (the values that BulkDisputeMasterStatus reads)
    /// </summary>
    public enum BulkDisputeMasterEnum
    {
        New = 1,
        Success = 2,
        IgnorePartialy = 3,
        Reject = 4,
        Faild = 5,
    }
}
