/*
 * An audit action row that combines stored fields with display fields such as checker name,
 * destination name, IP address and user name.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AuditactionLog
    {
        public long Id { get; set; }
        public DateTime ActionDate { get; set; }
        public string ActionName { get; set; }
        public int ActionType { get; set; }
        public string ActionValue { get; set; }
        public int AuditId { get; set; }
        public long? BankId { get; set; }
        public string Destination { get; set; }
        public string OldDataUpdateSerialized { get; set; }
        public int OperationType { get; set; }
        public long? PipelineId { get; set; }
        /// <summary>
        /// AuditLogId is a string here, while the same name in AuditDetailsLog is a long, so values
        /// must be converted when moving between the two.
        /// </summary>
        public string AuditLogId { get; set; }
        public string CheckerName { get; set; }
        public string DestinationName { get; set; }
        public string IPAddress { get; set; }
        public int TotalCount { get; set; }
        public string UserName { get; set; }
    }
}
