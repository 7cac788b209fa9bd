namespace Common.Constants
{
    public enum TransactionTypeEnum
    {
        SALE = 1,
        VOID = 3,
        NetAmount = 1020,
        Withdrawal = 1000,
        PartialPayment = 1004,
        UPCashback = 1021,
    }
}
