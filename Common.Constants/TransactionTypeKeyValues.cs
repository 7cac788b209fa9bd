/*
 * Two transaction type keys with fixed values: Payment 1003 and Invoice 1010.
 */
namespace Common.Constants
{
    public enum TransactionTypeKeyValues
    {
        Payment = 1003,
        Invoice = 1010,
    }
}
