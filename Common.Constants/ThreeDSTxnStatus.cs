namespace Common.Constants
{
    public enum ThreeDSTxnStatus
    {
        InProgress,
    }
}
