/*
 * Request for one bulk approval master's detail rows, optionally narrowed by a nullable Status.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchBulkApprovalDetailsReq : TransformRequestBase
    {
        public long BulkApprovalMasterId { get; set; }
        public int? Status { get; set; }
    }
}
