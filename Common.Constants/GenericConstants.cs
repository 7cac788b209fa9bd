/*
 * Holds the default terms and conditions text for a merchant.
 */
namespace Common.Constants
{
    public class GenericConstants
    {
        public const string DefaultMerchantTermsAndConditions = "The merchant accepts the terms and conditions of the payment service.";
    }
}
