/*
 * Request to stop the bulk approval save of the master named by BulkApprovalMasterId.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class StopSaveBulkApprovalReq : TransformRequestBase
    {
        public long BulkApprovalMasterId { get; set; }
    }
}
