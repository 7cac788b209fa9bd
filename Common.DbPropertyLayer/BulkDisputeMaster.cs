/*
 * A bulk dispute file uploaded for a bank by a user, with its name, path, record count and status.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkDisputeMaster
    {
        public long BankId { get; set; }
        public DateTime CreateDate { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public long Id { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public int RecordsCount { get; set; }
        public int Status { get; set; }
        public int UserId { get; set; }
    }
}
