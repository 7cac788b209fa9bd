/*
 * A bulk R2P file uploaded for a merchant by a user, with its R2P count, TotalCount and a nullable
 * Status.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkR2PMaster
    {
        public DateTime CreateDate { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long Id { get; set; }
        public int MerchantRefId { get; set; }
        public int R2PCount { get; set; }
        public int? Status { get; set; }
        public DateTime UpdateDate { get; set; }
        public int UserId { get; set; }
        public int TotalCount { get; set; }
    }
}
