/*
 * Flat view row for an audit detail report, pairing maker and checker with action date, type and
 * details, destination, IP address and operation type; every field, ActionDate and AuditLogId
 * included, is held as a string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.AuditLogMessagess
{
    public class AuditDetailsLogReportViewModel
    {
        public string ActionDate { get; set; }
        public string ActionDetails { get; set; }
        public string ActionType { get; set; }
        public string AuditLogId { get; set; }
        public string Checker { get; set; }
        public string DestinationName { get; set; }
        public string Details { get; set; }
        public string IPAddress { get; set; }
        public string Maker { get; set; }
        public string OperationType { get; set; }
    }
}
