namespace Common.Constants
{
    public enum TransactionResponseStatus
    {
        Pending,
        Success,
    }
}
