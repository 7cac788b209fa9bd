/*
 * Declares four notification channels, numbered 0 to 3 in declaration order.
 */
namespace Common.Constants
{
    public enum NotificationChannel
    {
        App,
        BillPayment,
        Integration,
        P2M,
    }
}
