/*
 * A bulk refund file for a bank, with its name, path, Count, TotalCount and a nullable Status.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkRefundMaster
    {
        public long BankId { get; set; }
        public int Count { get; set; }
        public DateTime CreateDate { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long Id { get; set; }
        public int? Status { get; set; }
        public DateTime UpdateDate { get; set; }
        public int UserId { get; set; }
        public int TotalCount { get; set; }
    }
}
