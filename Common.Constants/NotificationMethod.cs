namespace Common.Constants
{
    /// <summary>
    /// How a new terminal user is told its password, as CheckSendNotificationWithUserUpdates reads the number (1 would be the bank's settings)
    /// </summary>
    public enum NotificationMethod
    {
        NoNotification = 0,
        ByMobile = 2,
        ByEmail = 3,
        ByBoth = 4,
        SMSandEmail = ByBoth,
        EmailandBiometric = 5,
        EmailAndTouchID = 6,
        SMSandBiometric = 7,
        SMSandTouchID = 8,
    }
}
