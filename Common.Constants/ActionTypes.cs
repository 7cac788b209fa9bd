/*
 * Lists two action kinds: Add has value 0 and Remove has value 1.
 */
namespace Common.Constants
{
    public enum ActionTypes
    {
        Add,
        Remove,
    }
}
