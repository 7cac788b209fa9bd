/*
 * Response message returning a list of BulkMerchantMaster records with a separately set integer
 * TotalCount.
 */
using System;
using Common.DbPropertyLayer;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchBulkMerchantMasterRes : TransformResponseBase
    {
        public List<BulkMerchantMaster> BulkMerchantMasters { get; set; }
        public int TotalCount { get; set; }
    }
}
