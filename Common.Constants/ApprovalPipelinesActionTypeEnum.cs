/*
 * Lists approval pipeline action kinds; the sole member, NEW, has value 0.
 */
namespace Common.Constants
{
    public enum ApprovalPipelinesActionTypeEnum
    {
        NEW,
    }
}
