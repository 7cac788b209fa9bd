/*
 * Card is 1, Mix is 3 and Aggregated is 4; 0 and 2 are unnamed.
 */
namespace Common.Constants
{
    public enum PaymentMethodType
    {
        Aggregated = 4,
        Card = 1,
        Mix = 3,
    }
}
