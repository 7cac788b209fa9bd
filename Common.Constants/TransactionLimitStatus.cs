/*
 * Limit kinds numbered explicitly from 1 to 11, so stored values stay stable even if members are
 * reordered. TransactionLimitStatusEnum reuses MaxBalanceLimit's value as MerchantLimitExceeded.
 */
namespace Common.Constants
{
    /// <summary>
    /// Which limit a transaction passes (UpdateShadowBalance.TransactionLimitStatus); 0 where none
    /// </summary>
    public enum TransactionLimitStatus
    {
        MaxBalanceLimit = 1,
        MaxTransaction = 2,
        MinTransaction = 3,
        MaxCountTransactionDaily = 4,
        MaxAmountTransactionDaily = 5,
        MaxAmountTransactionMonthly = 6,
        MaxAmountAgg = 7,
        MaxAmountM2MTransactionDaily = 8,
        MaxAmountM2MTransactionMonthly = 9,
        MaxAmountATMCashOutTransactionDaily = 10,
        MaxAmountATMCashOutTransactionMonthly = 11,
    }
}
