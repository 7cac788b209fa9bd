namespace Common.Constants
{
    public enum TransactionFeeType
    {
        FEES = 1,
        TIP = 2,
    }
}
