namespace Common.Constants
{
    /// <summary>
    /// Completed is 0 and New is 1, so default(SettlementStatus) is Completed.
    /// </summary>
    public enum SettlementStatus
    {
        Completed,
        New,
    }
}
