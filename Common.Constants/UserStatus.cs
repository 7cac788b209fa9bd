/*
 * User statuses with 5 skipped; Locked is an alias of Blocked, so both are 2.
 */
namespace Common.Constants
{
    public enum UserStatus
    {
        New = 0,
        Active = 1,
        Blocked = 2,
        Expired = 3,
        Dormant = 4,
        Inactive = 6,
        Locked = Blocked,
    }
}
