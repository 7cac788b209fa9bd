namespace Common.Constants
{
    /// <summary>
    /// Three states with implicit values Failed 0, Pending 1, Rejected 2.
    /// </summary>
    public enum ReportedStateEnum
    {
        Failed,
        Pending,
        Rejected,
    }
}
