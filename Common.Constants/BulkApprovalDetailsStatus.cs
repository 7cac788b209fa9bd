namespace Common.Constants
{
    /// <summary>
    /// The state of a row of a bulk approval file (BulkApprovalDetails)
    /// </summary>
    public enum BulkApprovalDetailsStatus
    {
        New = 1,
        Succeeded = 2,
        Failed = 3,
    }
}
