namespace Common.Constants
{
    /// <summary>
    /// Two settlement modes, Cash 0 and PrePaid 1; the default is Cash.
    /// </summary>
    public enum SubMerchantSettledType
    {
        Cash,
        PrePaid,
    }
}
