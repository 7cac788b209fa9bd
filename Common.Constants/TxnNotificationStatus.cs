/*
 * Notification outcomes valued by order: Failed 0, NotExist 1, NotInvolved 2.
 */
namespace Common.Constants
{
    public enum TxnNotificationStatus
    {
        Failed,
        NotExist,
        NotInvolved,
    }
}
