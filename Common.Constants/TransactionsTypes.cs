/*
 * Four transaction kinds valued 0 to 3 in declaration order.
 */
namespace Common.Constants
{
    public enum TransactionsTypes
    {
        C2BCCRefund,
        C2BCreditCardTransaction,
        C2BVFCashRefund,
        C2BVodafoneCashTransaction,
    }
}
