namespace Common.Constants
{
    /// <summary>
    /// Status enum whose only member, Active, is 0 and the default.
    /// </summary>
    public enum Terminal_StatusEnum
    {
        Active,
    }
}
