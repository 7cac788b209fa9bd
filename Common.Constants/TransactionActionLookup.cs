namespace Common.Constants
{
    /// <summary>
    /// Explicit Debit 0 and Credit 1, opposite to ShadowMethodType's implicit numbering.
    /// </summary>
    public enum TransactionActionLookup
    {
        Debit = 0,
        Credit = 1,
    }
}
