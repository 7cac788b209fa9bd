namespace Common.Constants
{
    public enum UserProfileStatus
    {
        Deleted,
    }
}
