/*
 * Filters for searching approval batches by maker, status and settle flag; each can be left null.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchApprovalBatchReq : TransformRequestBase
    {
        public long? MakerId { get; set; }
        public int? Status { get; set; }
        public bool? IsSettle { get; set; }
    }
}
