namespace Common.Constants
{
    public enum UserStatus
    {
    }
}
