namespace Common.Constants
{
    /// <summary>
    /// One has numeric value 0, so casting it to int gives 0, not 1.
    /// </summary>
    public enum SettlementCyclePerDay
    {
        One,
    }
}
