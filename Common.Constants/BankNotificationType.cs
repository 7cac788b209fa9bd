/*
 * Lists bank notification kinds: Email is 0 and TransactionNotification is 1.
 */
namespace Common.Constants
{
    public enum BankNotificationType
    {
        Email,
        TransactionNotification,
    }
}
