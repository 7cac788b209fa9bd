/*
 * Transaction outcomes: Success is 1 and Failure is 2, so an unset value is 0.
 */
namespace Framework.Definitions
{
    public enum TransactionStatus
    {
        Success = 1,
        Failure = 2,
    }
}
