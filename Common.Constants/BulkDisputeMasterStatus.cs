namespace Common.Constants
{
    /// <summary>
    /// A bulk dispute file's status as its save reads and sets it: validated all (Success), partly (IgnorePartialy) or failed can be sent
    /// </summary>
    public enum BulkDisputeMasterStatus
    {
        Validated = BulkDisputeMasterEnum.Success,
        Verified = BulkDisputeMasterEnum.IgnorePartialy,
        Failed = BulkDisputeMasterEnum.Faild,
        Sent = 6,
        Completed = 7,
        Finished = 8,
        Error = 9,
    }
}
