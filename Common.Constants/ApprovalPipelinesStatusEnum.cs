/*
 * Lists approval pipeline states in upper case: PENDING is 0 and REFER_BACK is 1.
 */
namespace Common.Constants
{
    public enum ApprovalPipelinesStatusEnum
    {
        PENDING,
        REFER_BACK,
    }
}
