/*
 * Filters for searching the approval pipeline by bank, status, operation type and maker; each is
 * nullable, so any can stay unset.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchApprovalPipelineReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public int? Status { get; set; }
        public int? OperationType { get; set; }
        public long? MakerId { get; set; }
    }
}
