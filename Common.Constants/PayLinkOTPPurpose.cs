namespace Common.Constants
{
    /// <summary>
    /// What a pay-link OTP (PayLinkOTP) confirms
    /// </summary>
    public enum PayLinkOTPPurpose
    {
        MerchantCash = 1,
        Point = 2,
    }
}
