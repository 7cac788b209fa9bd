/*
 * Request for one bulk approval detail row, chosen by its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class FetchBulkApprovalDetailsReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
