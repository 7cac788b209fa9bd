/*
 * Returns the fraud report rows as a FraudReportData list, null until assigned.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.ReportMessages
{
    public class FetchFraudReportRes : TransformResponseBase
    {
        public List<FraudReportData> ReportData { get; set; }
    }
}
