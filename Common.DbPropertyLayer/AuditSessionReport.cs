/*
 * Sums up a user's audit activity: a count with the first and last action dates, plus TotalCount.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AuditSessionReport
    {
        public int AuditCounts { get; set; }
        public DateTime MaxActionDate { get; set; }
        public DateTime MinActionDate { get; set; }
        public int TotalCount { get; set; }
        public string UserName { get; set; }
    }
}
