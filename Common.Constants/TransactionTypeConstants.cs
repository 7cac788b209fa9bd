/*
 * Five transaction type names valued 0 to 4 in declaration order; inserting a member shifts every
 * value after it.
 */
namespace Common.Constants
{
    public enum TransactionTypeConstants
    {
        CAPTURE,
        CAPTURE_ADVICE,
        ONLINE_REFUND,
        SALE,
        VOID,
    }
}
