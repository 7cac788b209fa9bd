/*
 * Response message returning a list of BulkMerchantDetails, one BulkMerchantMaster record and a
 * separately set integer TotalCount.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchBulkMerchantDetailsRes : TransformResponseBase
    {
        public List<BulkMerchantDetails> BulkMerchantDetails { get; set; }
        public BulkMerchantMaster BulkMerchantMaster { get; set; }
        public int TotalCount { get; set; }
    }
}
