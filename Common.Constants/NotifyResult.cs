/*
 * Numbers notify results 1 to 3 (success, failure, abandoned), leaving 0 unnamed.
 */
namespace Common.Constants
{
    public enum NotifyResult
    {
        Success = 1,
        Failed = 2,
        Abandoned = 3,
    }
}
