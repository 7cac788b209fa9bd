/*
 * Response to saving an approval batch, returning the batch's long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SaveApprovalBatchRes : TransformResponseBase
    {
        public long Id { get; set; }
    }
}
