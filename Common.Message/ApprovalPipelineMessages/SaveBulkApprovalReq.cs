/*
 * Request to save the bulk approval of the master record named by BulkApprovalMasterId.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SaveBulkApprovalReq : TransformRequestBase
    {
        public long BulkApprovalMasterId { get; set; }
    }
}
