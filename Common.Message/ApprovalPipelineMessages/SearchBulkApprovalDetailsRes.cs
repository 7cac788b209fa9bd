/*
 * Result for a bulk approval master: the master record, its detail rows and a TotalCount, so a
 * caller gets header and rows in one reply.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchBulkApprovalDetailsRes : TransformResponseBase
    {
        public BulkApprovalMaster BulkApprovalMaster { get; set; }
        public List<BulkApprovalDetails> BulkApprovalDetails { get; set; }
        public int TotalCount { get; set; }
    }
}
