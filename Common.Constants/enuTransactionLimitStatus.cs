namespace Common.Constants
{
    public enum enuTransactionLimitStatus
    {
        /// <summary>
        /// A refund is more than the merchant's balance
        /// </summary>
        MerchantHasNoEnoughBalance = 12,
    }
}
