/*
 * Lists four push notification channels, 0 to 3 in declaration order.
 */
namespace Common.Constants
{
    public enum PushNotificationChannelTypes
    {
        CashIn,
        POS,
        Wallet,
        Web,
    }
}
