using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class FetchMerchantSettlementRes : TransformResponseBase
    {
        public string DTFSubscription { get; set; }
        public string DTFSubscriptionFileName { get; set; }
        public string DTFSummary { get; set; }
        public string DTFSummaryFileName { get; set; }
        public string FileName { get; set; }
        public string GenerateFilePath { get; set; }
        public string SettlementDate { get; set; }
        public object SVAReportData { get; set; }
        public string TransactionLogs { get; set; }
    }
}
