/*
 * Request for the rows of one approval batch, chosen by BatchId.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchApprovalBatchDetailReq : TransformRequestBase
    {
        public long BatchId { get; set; }
    }
}
