namespace Common.Constants
{
    /// <summary>
    /// Detail level enum with one member, Transaction, valued 0.
    /// </summary>
    public enum SettlementDetailLevel
    {
        Transaction,
    }
}
