/*
 * Lists bulk R2P row states: Valid is 1 and Invalid is 2.
 */
namespace Common.Constants
{
    public enum BulkR2PDetailsRecordStatusEnum
    {
        Invalid = 2,
        Valid = 1,
    }
}
