using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class ExternalUPGResponseBase
    {
        public bool InActiveMerchantOrTerminal { get; set; }
        public bool IsmVisaQR { get; set; }
        public string ISOQR { get; set; }
        public bool IsTahweelQR { get; set; }
        public string MerchantReference { get; set; }
        public string Message { get; set; }
        public string MName { get; set; }
        public string ReceiverCountryId { get; set; }
        public string ResCode { get; set; }
        public string Success { get; set; }
        public int? SystemReference { get; set; }
        public string TxnDate { get; set; }
        public string TxnId { get; set; }
        public string Validity { get; set; }
        public List<string> Errors { get; set; }
        public string ErrorTicket { get; set; }
        public string ExportFileUrl { get; set; }
        public bool IsLockForPipelineApproval { get; set; }
        public bool IsSubmittedForApproval { get; set; }
        public string NetworkReference { get; set; }
        public long PipelineId { get; set; }
    }
}
