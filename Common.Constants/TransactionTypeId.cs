namespace Common.Constants
{
    public enum TransactionTypeId
    {
        PreAuthorization,
        Refund,
        Sale,
    }
}
