namespace Common.Constants
{
    public enum UserStatuses
    {
        Blocked,
        Dormant,
        Expired,
        Pending,
    }
}
