using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A bulk approval file: the approval pipeline rows that a checker approves or rejects at once
    /// </summary>
    public class BulkApprovalMaster
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public int UserId { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public int RecordsCount { get; set; }
        public int Status { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
