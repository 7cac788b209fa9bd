/*
 * Lists card entry modes numbered 0 to 3, from Chip to Swipe.
 */
namespace Common.Constants
{
    public enum EntryMode
    {
        Chip,
        Fallback,
        ManualEntry,
        Swipe,
    }
}
