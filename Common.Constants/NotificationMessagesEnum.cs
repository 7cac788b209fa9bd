namespace Common.Constants
{
    public enum NotificationMessagesEnum
    {
    }
}
