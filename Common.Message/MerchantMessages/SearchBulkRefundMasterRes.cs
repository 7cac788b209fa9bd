/*
 * Response message returning a list of BulkRefundMaster records with a separately set integer
 * TotalCount.
 */
using System;
using Common.DbPropertyLayer;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchBulkRefundMasterRes : TransformResponseBase
    {
        public List<BulkRefundMaster> BulkRefundMasters { get; set; }
        public int TotalCount { get; set; }
    }
}
