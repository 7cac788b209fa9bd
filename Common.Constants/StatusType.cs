namespace Common.Constants
{
    /// <summary>
    /// Its only member, Active, has value 0, which every uninitialised StatusType field holds.
    /// </summary>
    public enum StatusType
    {
        Active,
    }
}
