/*
 * Result of a bulk batch search: batch rows as ApprovalBatchTransaction items plus a separate
 * TotalCount.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchBulkBatchDetailsRes : TransformResponseBase
    {
        public List<ApprovalBatchTransaction> ApprovalBatchDetails { get; set; }
        public int TotalCount { get; set; }
    }
}
