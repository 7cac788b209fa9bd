/*
 * Declares two notify states, Other (0) and Retry (1).
 */
namespace Common.Constants
{
    public enum NotifyState
    {
        Other,
        Retry,
    }
}
