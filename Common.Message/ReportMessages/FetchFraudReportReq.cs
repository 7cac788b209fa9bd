/*
 * Asks for a bank's fraud report for one date. Its ReportType is the ReportFileType enum, not the
 * ReportType type used by FraudReportData.
 */
using Common.Constants;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.ReportMessages
{
    public class FetchFraudReportReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public DateTime ReportDate { get; set; }
        public ReportFileType ReportType { get; set; }
    }
}
