/*
 * Transaction response statuses numbered by order: Success 0, Pending 1.
 */
namespace Common.Constants
{
    public enum TransactionResponseStatus
    {
        Success,
        Pending,
    }
}
