/*
 * Two transaction types, numbered by order: CardRefund 0, CardVerificationp 1.
 */
namespace Common.Constants
{
    public enum TransactionType3Ds
    {
        CardRefund,
        CardVerificationp,
    }
}
