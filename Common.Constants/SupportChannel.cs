namespace Common.Constants
{
    /// <summary>
    /// Support channels by declaration order, from PayLink 0 through CubeCard 3.
    /// </summary>
    public enum SupportChannel
    {
        PayLink,
        mVisa,
        Tahweel,
        CubeCard,
    }
}
