namespace Common.Constants
{
    /// <summary>
    /// Single type id; NonSettledAmount is fixed at 1, which leaves 0 unnamed.
    /// </summary>
    public enum SystemTransactionTypeIds
    {
        NonSettledAmount = 1
    }
}
