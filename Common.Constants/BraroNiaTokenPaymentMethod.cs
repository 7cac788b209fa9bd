/*
 * Lists token payment methods; the single member, Card, has value 0.
 */
namespace Common.Constants
{
    public enum BraroNiaTokenPaymentMethod
    {
        Card,
    }
}
