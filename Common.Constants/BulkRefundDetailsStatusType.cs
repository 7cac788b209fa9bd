/*
 * Lists bulk refund row states: Valid is 1 and Invalid is 2.
 */
namespace Common.Constants
{
    public enum BulkRefundDetailsStatusType
    {
        Invalid = 2,
        Valid = 1,
    }
}
