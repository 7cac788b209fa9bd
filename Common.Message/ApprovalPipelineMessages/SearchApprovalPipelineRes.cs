/*
 * Result of an approval pipeline search: the entries found plus a separate TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchApprovalPipelineRes : TransformResponseBase
    {
        public List<ApprovalPipeline> ApprovalPipelines { get; set; }
        public int TotalCount { get; set; }
    }
}
