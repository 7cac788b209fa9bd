/*
 * Lists three payment methods, numbered 0 to 2 in declaration order.
 */
namespace Common.Constants
{
    public enum PaymentMethodEnum
    {
        Blend,
        DIGQR,
        ECommerce,
    }
}
