namespace Common.Constants
{
    public enum ThreeDSServerCommunicatorActions
    {
        Create3DSTransaction,
    }
}
