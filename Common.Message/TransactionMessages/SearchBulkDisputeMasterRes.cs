/*
 * Returns BulkDisputeMaster rows and a TotalCount. The count is its own property, so it need not
 * match the list's length.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchBulkDisputeMasterRes : TransformResponseBase
    {
        public List<BulkDisputeMaster> BulkDisputeMasters { get; set; }
        public int TotalCount { get; set; }
    }
}
