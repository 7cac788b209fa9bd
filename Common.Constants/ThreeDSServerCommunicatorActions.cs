namespace Common.Constants
{
    /// <summary>
    /// Create3DSTransaction 0, Fetch3DSTransaction 1 and Update3DSTransaction 2, numbered by
    /// declaration order.
    /// </summary>
    public enum ThreeDSServerCommunicatorActions
    {
        Create3DSTransaction,
        Fetch3DSTransaction,
        Update3DSTransaction,
    }
}
