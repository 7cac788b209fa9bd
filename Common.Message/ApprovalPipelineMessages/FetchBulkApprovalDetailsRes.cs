/*
 * Response holding one bulk approval detail row together with an approval pipeline entry.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class FetchBulkApprovalDetailsRes : TransformResponseBase
    {
        public BulkApprovalDetails BulkApprovalDetails { get; set; }
        public ApprovalPipeline ApprovalPipeline { get; set; }
    }
}
