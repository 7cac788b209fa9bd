/*
 * Notification channels valued 0 to 4 in declaration order; NotSet is 2.
 */
namespace Common.Constants
{
    public enum UserNotificationChannelEnum
    {
        BalanceAndSettlement,
        CompensationAgreement,
        NotSet,
        Transactions,
        UserManagement,
    }
}
