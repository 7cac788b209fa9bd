/*
 * Lists bulk refund file states with explicit values, from Uploaded (1) through Failed (5).
 */
namespace Common.Constants
{
    public enum BulkRefundStatusType
    {
        Failed = 5,
        Invalid = 4,
        PartialyValid = 3,
        Uploaded = 1,
        Valid = 2,
    }
}
