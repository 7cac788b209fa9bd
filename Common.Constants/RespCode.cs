namespace Common.Constants
{
    /// <summary>
    /// Response code enum with a single member, Approved, valued 0.
    /// </summary>
    public enum RespCode
    {
        Approved,
    }
}
