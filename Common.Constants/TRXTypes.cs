namespace Common.Constants
{
    /// <summary>
    /// The transaction types that a MoMo Pay refund stores (the values of TransactionTypeLookup)
    /// </summary>
    public enum TRXTypes
    {
        Refund = 2
    }
}
