namespace Common.Constants
{
    /// <summary>
    /// The state of a bulk approval file (BulkApprovalMaster)
    /// </summary>
    public enum BulkApprovalMasterStatus
    {
        New = 1,
        InProcess = 2,
        Completed = 3,
        CompletedWithErrors = 4,
        Stopped = 5,
    }
}
