namespace Common.Constants
{
    /// <summary>
    /// Log severity enum with a single member, Error, valued 0.
    /// </summary>
    public enum SOLRANEXLogSeverity
    {
        Error,
    }
}
