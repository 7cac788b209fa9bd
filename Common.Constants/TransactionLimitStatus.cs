namespace Common.Constants
{
    public enum TransactionLimitStatus
    {
        MaxAmountAgg,
        MaxAmountATMCashOutTransactionDaily,
        MaxAmountATMCashOutTransactionMonthly,
        MaxAmountM2MTransactionDaily,
        MaxAmountM2MTransactionMonthly,
        MaxAmountTransactionDaily,
        MaxAmountTransactionMonthly,
        MaxBalanceLimit,
        MaxCountTransactionDaily,
        MaxTransaction,
        MinTransaction,
    }
}
