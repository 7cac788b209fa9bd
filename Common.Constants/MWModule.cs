namespace Common.Constants
{
    /// <summary>
    /// The middleware module a logged message comes from; the mVisa manager also logs with the number 12 itself
    /// </summary>
    public enum MWModule
    {
        mVisa = 12
    }
}
