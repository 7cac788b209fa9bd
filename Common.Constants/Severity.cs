namespace Common.Constants
{
    /// <summary>
    /// Severity enum with a single member, Information, valued 0.
    /// </summary>
    public enum Severity
    {
        Information,
    }
}
