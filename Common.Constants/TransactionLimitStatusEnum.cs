namespace Common.Constants
{
    public enum TransactionLimitStatusEnum
    {
        MerchantLimitExceeded,
    }
}
