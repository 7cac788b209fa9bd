/*
 * Confirmed is 0, the default, and Pending is 1.
 */
namespace Common.Constants
{
    public enum PaymentOrderTransactionStatus
    {
        Confirmed,
        Pending,
    }
}
