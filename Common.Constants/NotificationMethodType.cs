namespace Common.Constants
{
    public enum NotificationMethodType
    {
        Email = 1,
        Sms = 2,
        Both = 3,
        Resident = 4
    }
}
