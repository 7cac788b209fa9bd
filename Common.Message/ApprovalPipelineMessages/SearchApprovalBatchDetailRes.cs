/*
 * Result of a batch detail search: the ApprovalBatch itself, its rows as ApprovalBatchTransaction
 * items, and a separate TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchApprovalBatchDetailRes : TransformResponseBase
    {
        public ApprovalBatch ApprovalBatch { get; set; }
        public List<ApprovalBatchTransaction> ApprovalBatchDetails { get; set; }
        public int TotalCount { get; set; }
    }
}
