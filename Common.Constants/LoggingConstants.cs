namespace Common.Constants
{
    /// <summary>
    /// The logging constants that TxnPushNotificationsService imports statically; it uses none of them
    /// </summary>
    public static class LoggingConstants
    {
    }
}
