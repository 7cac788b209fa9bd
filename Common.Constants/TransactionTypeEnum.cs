namespace Common.Constants
{
    public enum TransactionTypeEnum
    {
        SALE,
        NetAmount,
        Withdrawal,
        PartialPayment,
        UPCashback,
    }
}
