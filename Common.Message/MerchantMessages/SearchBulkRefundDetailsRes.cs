/*
 * Response message returning BulkRefundDetails items, one BulkRefundMaster record, an integer
 * TotalCount and an ExepectedExecutionTime string, the same shape as SearchBulkR2PDetailsRes.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchBulkRefundDetailsRes : TransformResponseBase
    {
        public List<BulkRefundDetails> BulkRefundDetails { get; set; }
        public BulkRefundMaster BulkRefundMaster { get; set; }
        public string ExepectedExecutionTime { get; set; }
        public int TotalCount { get; set; }
    }
}
