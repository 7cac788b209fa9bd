using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class RefundTransactionReq : TransformRequestBase
    {
        public decimal Amount { get; set; }
        public string AuditLogSessionId { get; set; }
        public string CardHolderName { get; set; }
        public string CurrentUserBankId { get; set; }
        public int? CurrentUserId { get; set; }
        public string CVV2 { get; set; }
        public string ExpiryDate { get; set; }
        public bool HasToken { get; set; }
        public bool IsBulkRefund { get; set; }
        public bool IsForExport { get; set; }
        public bool IsForPDFExport { get; set; }
        public string PAN { get; set; }
        public string PipelineParentId { get; set; }
        public string RefundReason { get; set; }
        public string RequestIp { get; set; }
        public string SessionId { get; set; }
        public long TransactionId { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }
}
