namespace Common.Constants
{
    /// <summary>
    /// Single-member enum; Success is its default and only value, 0.
    /// </summary>
    public enum Reported
    {
        Success,
    }
}
