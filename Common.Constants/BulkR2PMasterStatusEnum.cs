/*
 * Lists bulk R2P file states with explicit values, from InValidation (1) to Exception (5).
 */
namespace Common.Constants
{
    public enum BulkR2PMasterStatusEnum
    {
        Exception = 5,
        Invalid = 4,
        InValidation = 1,
        PartiallyValid = 3,
        Valid = 2,
    }
}
