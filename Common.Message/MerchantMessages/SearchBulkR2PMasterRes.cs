/*
 * Response message returning a list of BulkR2PMaster records with a separately set integer
 * TotalCount.
 */
using System;
using Common.DbPropertyLayer;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchBulkR2PMasterRes : TransformResponseBase
    {
        public List<BulkR2PMaster> BulkR2PMasters { get; set; }
        public int TotalCount { get; set; }
    }
}
