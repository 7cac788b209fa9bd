/*
 * User statuses with fixed values; Pending is 0, and 1 has no name.
 */
namespace Common.Constants
{
    public enum UserStatuses
    {
        Pending = 0,
        Blocked = 2,
        Expired = 3,
        Dormant = 4
    }
}
