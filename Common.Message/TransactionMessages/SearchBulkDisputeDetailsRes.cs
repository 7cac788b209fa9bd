/*
 * Returns BulkDisputeDetails rows together with one BulkDisputeMaster object and a TotalCount. The
 * count is set separately rather than derived from the list.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchBulkDisputeDetailsRes : TransformResponseBase
    {
        public List<BulkDisputeDetails> BulkDisputeDetails { get; set; }
        public BulkDisputeMaster BulkDisputeMaster { get; set; }
        public int TotalCount { get; set; }
    }
}
