namespace Common.Constants
{
    /// <summary>
    /// The kind of a transaction's fee row (TransactionFees.FeeType): the tip that a pay-link payment adds
    /// </summary>
    public enum FeeType
    {
        Tip = 1,
    }
}
