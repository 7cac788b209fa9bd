/*
 * Lists invoice payment methods; the single member, Card, has value 0.
 */
namespace Common.Constants
{
    public enum InvoicePaymentMethod
    {
        Card,
    }
}
