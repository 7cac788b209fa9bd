/*
 * Response carrying settlement output as text content paired with file names: transaction logs,
 * two DTF files, a file path, the settlement date and an optional nested SVAReport group.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class FetchMerchantSettlementRes : TransformResponseBase
    {
        /// <summary>
        /// Each DTF content string is followed by its own file name field, DTFSubscription with
        /// DTFSubscriptionFileName and DTFSummary with DTFSummaryFileName.
        /// </summary>
        public string DTFSubscription { get; set; }
        public string DTFSubscriptionFileName { get; set; }
        public string DTFSummary { get; set; }
        public string DTFSummaryFileName { get; set; }
        public string FileName { get; set; }
        public string GenerateFilePath { get; set; }
        public DateTime? SettlementDate { get; set; }
        /// <summary>
        /// SVAReportData stays null unless assigned, so it has to be checked before its strings are
        /// reached.
        /// </summary>
        public FetchMerchantSettlementRes.SVAReport SVAReportData { get; set; }
        public string TransactionLogs { get; set; }

        /// <summary>
        /// The SVA reports of the day: the extract, the details and the node report with their file names
        /// </summary>
        public class SVAReport
        {
            /// <summary>
            /// Each content string is followed by its file name: SVATransactionLogs with
            /// SVATransactionFileName, then the same pairing for Details and for Node.
            /// </summary>
            public string SVATransactionLogs { get; set; }
            public string SVATransactionFileName { get; set; }
            public string SVADetailsTransactionLogs { get; set; }
            public string SVADetailsFileName { get; set; }
            public string SVANodeTransactionLogs { get; set; }
            public string SVANodeFileName { get; set; }
        }
    }
}
