/*
 * An audit log row for display, with action, checker, destination and IP. Every field except
 * AuditLogId and TotalCount may be null, and TotalCount is carried on each row.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AuditDetailsLog
    {
        public DateTime? ActionDate { get; set; }
        public int? ActionType { get; set; }
        public string ActionValue { get; set; }
        public long AuditLogId { get; set; }
        public string CheckerName { get; set; }
        public string DestinationName { get; set; }
        public string IPAddress { get; set; }
        public string OldDataUpdateSerialized { get; set; }
        public int? OperationType { get; set; }
        public int TotalCount { get; set; }
        public string UserName { get; set; }
    }
}
