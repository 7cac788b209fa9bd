/*
 * Single response member, ApprovedSuccessfully, which is also the enum's default value 0.
 */
namespace Common.Constants
{
    public enum TxnResponses
    {
        ApprovedSuccessfully,
    }
}
