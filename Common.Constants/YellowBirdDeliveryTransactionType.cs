/*
 * An enum with no members, so it names no value besides its default 0.
 */
namespace Common.Constants
{
    public enum YellowBirdDeliveryTransactionType
    {
    }
}
