namespace Common.Constants
{
    /// <summary>
    /// A terminal's status (Terminal.Status); Inactive is Statuses.Stopped
    /// </summary>
    public enum TerminalStatus
    {
        Active = 0,
        Inactive = 1,
        Expired = 2,
        Created,
    }
}
