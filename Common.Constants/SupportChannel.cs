namespace Common.Constants
{
    public enum SupportChannel
    {
        PayLink,
    }
}
