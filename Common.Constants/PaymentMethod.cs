/*
 * Declares one payment method, Card, with default value 0.
 */
namespace Common.Constants
{
    public enum PaymentMethod
    {
        Card,
    }
}
