/*
 * Numbers four notification method types from 1, leaving 0 unnamed.
 */
namespace Common.Constants
{
    public enum NotificationMethodType
    {
        Both = 1,
        Sms = 2,
        Email = 3,
        Resident = 4
    }
}
