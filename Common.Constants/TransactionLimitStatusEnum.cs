namespace Common.Constants
{
    /// <summary>
    /// MerchantLimitExceeded takes MaxBalanceLimit's value, 1, from TransactionLimitStatus.
    /// </summary>
    public enum TransactionLimitStatusEnum
    {
        MerchantLimitExceeded = TransactionLimitStatus.MaxBalanceLimit,
    }
}
