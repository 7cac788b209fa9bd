/*
 * Whitelisted IP status, numbered by order: Active is 0 and Inactive is 1.
 */
namespace Common.Constants
{
    public enum WhitelistedIPStatus
    {
        Active,
        Inactive,
    }
}
