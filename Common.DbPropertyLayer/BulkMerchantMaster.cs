/*
 * A bulk merchant file for a bank, with merchant count, status and TotalCount; Status here is
 * nullable, unlike the non-null Status in BulkDisputeMaster.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkMerchantMaster
    {
        public long BankId { get; set; }
        public DateTime CreateDate { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long Id { get; set; }
        public int MerchantCount { get; set; }
        public int? Status { get; set; }
        public DateTime UpdateDate { get; set; }
        public int UserId { get; set; }
        public int TotalCount { get; set; }
    }
}
