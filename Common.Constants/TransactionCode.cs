namespace Common.Constants
{
    public enum TransactionCode
    {
        PayTransactionNotification,
    }
}
