namespace Common.Constants
{
    public enum TransactionChannel
    {
        BRARONIA = 1,
    }
}
