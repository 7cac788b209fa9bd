namespace Common.Constants
{
    public enum QrOrderSource
    {
        Api,
        LightBox,
        MerchantPage,
    }
}
