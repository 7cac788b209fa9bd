/*
 * Response to saving a pipeline decision; it adds no fields to its base.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SaveApprovalPipelineRes : TransformResponseBase
    {
    }
}
