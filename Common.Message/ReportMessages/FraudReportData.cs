/*
 * One fraud report entry: a file name, an optional date, the log text, and a ReportType imported
 * from the utilities namespace.
 */
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;

namespace Common.Message.ReportMessages
{
    public class FraudReportData
    {
        public string FileName { get; set; }
        public DateTime? ReportDate { get; set; }
        public string ReportLogs { get; set; }
        public ReportType ReportType { get; set; }
    }
}
