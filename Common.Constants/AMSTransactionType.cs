namespace Common.Constants
{
    public enum AMSTransactionType
    {
        ManualSettlement = 3
    }
}
