/*
 * Result of a bulk approval master search: the masters found plus a separate TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchBulkApprovalMasterRes : TransformResponseBase
    {
        public List<BulkApprovalMaster> BulkApprovalMasters { get; set; }
        public int TotalCount { get; set; }
    }
}
