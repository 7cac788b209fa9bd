namespace Common.Constants
{
    /// <summary>
    /// Where a QR order came from; the values follow those of OrderSource
    /// </summary>
    public enum QrOrderSource
    {
        Api = 3,
        LightBox = 4,
        MerchantPage = 5
    }
}
