/*
 * Request for one approval pipeline entry, chosen by its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class FetchApprovalPipelineReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
