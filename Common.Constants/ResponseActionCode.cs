namespace Common.Constants
{
    /// <summary>
    /// Action code enum; UnknownError is its only member, with value 0.
    /// </summary>
    public enum ResponseActionCode
    {
        UnknownError,
    }
}
