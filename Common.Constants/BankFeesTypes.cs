/*
 * Lists bank fee kinds: PGFees is 0 and SubscriptionFees is 1.
 */
namespace Common.Constants
{
    public enum BankFeesTypes
    {
        PGFees,
        SubscriptionFees,
    }
}
