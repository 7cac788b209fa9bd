/*
 * Response to saving a bulk approval file, returning its master record Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SaveBulkApprovalMasterDetailsRes : TransformResponseBase
    {
        public long BulkApprovalMasterId { get; set; }
    }
}
