/*
 * Lists bulk refund states numbered 0 to 3 in declaration order, from Approved to Invalid.
 */
namespace Common.Constants
{
    public enum BulkRefundStatus
    {
        Approved,
        Error,
        InProgress,
        Invalid,
    }
}
