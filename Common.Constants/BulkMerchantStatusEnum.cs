/*
 * Lists bulk merchant states with explicit values, from Uploaded (1) through ErrorOnValidation
 * (5).
 */
namespace Common.Constants
{
    public enum BulkMerchantStatusEnum
    {
        ErrorOnValidation = 5,
        PartialyValidated = 3,
        Uploaded = 1,
        Validated = 2,
        ValidationFailed = 4,
    }
}
