/*
 * Lists fee subscription types; the single member, Transaction, has value 0.
 */
namespace Common.Constants
{
    public enum FeesSubscriptionType
    {
        Transaction,
    }
}
