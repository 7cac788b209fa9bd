namespace Common.Constants
{
    public enum NotificationMethods
    {
    }
}
