namespace Common.Constants
{
    /// <summary>
    /// A user profile's status beyond those of UserStatus (New 0 to Dormant 4): deleted with its terminal
    /// </summary>
    public enum UserProfileStatus
    {
        Deleted = 5,
    }
}
