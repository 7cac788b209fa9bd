namespace Common.Constants
{
    /// <summary>
    /// Whether a terminal (Terminal.Status) is working or stopped
    /// </summary>
    public enum Statuses
    {
        Active = 0,
        Stopped = 1,
    }
}
