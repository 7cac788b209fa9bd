namespace Common.Constants
{
    /// <summary>
    /// Credit is 0 and Debit is 1, the reverse of TransactionActionLookup's numbering.
    /// </summary>
    public enum ShadowMethodType
    {
        Credit,
        Debit,
    }
}
