/*
 * Response message returning BulkR2PDetails items, one BulkR2PMaster record, an integer TotalCount
 * and an ExepectedExecutionTime held as a string.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchBulkR2PDetailsRes : TransformResponseBase
    {
        public List<BulkR2PDetails> BulkR2PDetails { get; set; }
        public BulkR2PMaster BulkR2PMaster { get; set; }
        public string ExepectedExecutionTime { get; set; }
        public int TotalCount { get; set; }
    }
}
