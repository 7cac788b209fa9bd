/*
 * Lists bulk upload states numbered 0 to 3, with Completed first and Processed last.
 */
namespace Common.Constants
{
    public enum BulkUploadStatus
    {
        Completed,
        Failed,
        Pending,
        Processed,
    }
}
