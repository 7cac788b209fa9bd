/*
 * Result of an approval batch search: the batches found plus a separate TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchApprovalBatchRes : TransformResponseBase
    {
        public List<ApprovalBatch> ApprovalBatches { get; set; }
        public int TotalCount { get; set; }
    }
}
