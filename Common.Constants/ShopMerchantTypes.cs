namespace Common.Constants
{
    /// <summary>
    /// Explicit values 0 to 3; NoPrimary is 0 and therefore the default.
    /// </summary>
    public enum ShopMerchantTypes
    {
        NoPrimary = 0,
        Normal = 1,
        Aggregator = 2,
        Sub = 3,
    }
}
