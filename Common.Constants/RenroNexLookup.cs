/*
 * Two-state progress flag: Done has value 0, InProgress value 1.
 */
namespace Common.Constants
{
    public enum RenroNexLookup
    {
        Done,
        InProgress,
    }
}
