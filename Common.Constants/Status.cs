namespace Common.Constants
{
    /// <summary>
    /// Single-member enum; ACTIVE is 0 and therefore also the default.
    /// </summary>
    public enum Status
    {
        ACTIVE,
    }
}
