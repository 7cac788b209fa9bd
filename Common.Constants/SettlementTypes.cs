namespace Common.Constants
{
    /// <summary>
    /// Fee kinds for settlement: SubscriptionFees 0, TransactionFees 1.
    /// </summary>
    public enum SettlementTypes
    {
        SubscriptionFees,
        TransactionFees,
    }
}
