/*
 * Lists approval pipeline states; the only member, Pending, has value 0 and so is the default.
 */
namespace Common.Constants
{
    public enum ApprovalPipelineStatus
    {
        Pending,
    }
}
