/*
 * Lists batch states with explicit values, from New (1) through Error (5).
 */
namespace Common.Constants
{
    public enum BatchStatus
    {
        New = 1,
        Approved = 2,
        Rejected = 3,
        Duplicated = 4,
        Error = 5
    }
}
