/*
 * Seven transaction actions valued 0 to 6 in declaration order.
 */
namespace Common.Constants
{
    public enum TransactionTypeEnums
    {
        Pay,
        PreAuth,
        Purchase,
        Refund,
        RefundPreAuth,
        Void,
        VoidPreAuth,
    }
}
