/*
 * Filter for bulk approval masters by a nullable Status.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchBulkApprovalMasterReq : TransformRequestBase
    {
        public int? Status { get; set; }
    }
}
