namespace Common.Constants
{
    /// <summary>
    /// A bulk dispute row as its validation sets it: Ignore when the row is valid, New when it holds errors
    /// </summary>
    public enum BulkDisputeDetailEnum
    {
        Ignore = 1,
        New = 2,
    }
}
