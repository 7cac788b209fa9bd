/*
 * Holds everything a transaction returns to its caller: ISO-style codes (action, approval,
 * processing, function and message type), trace, retrieval and batch numbers, card and token data,
 * MPGS order and transaction ids, redeemed touch points and the routing result. A new instance
 * starts as a failure, and callers read and write success through a bool view over the base
 * class's SuccessEnum.
 */
using Common.Constants;
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Framework.Definitions;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// A transaction's answer. The operations set Success as a yes or no (no until they approve): it stands for the
    /// response's SuccessEnum, which the JSON carries (the yes or no is not serialized: a service's JSON serializer refuses
    /// two members named Success)
    /// </summary>
    public class ExecuteTransactionRes : CubeResponseBase
    {
        /// <summary>
        /// Setting Fail here means any response that leaves Success unset reads as a decline.
        /// </summary>
        public ExecuteTransactionRes()
        {
            base.Success = SuccessEnum.Fail;
        }

        public long? RedeemedTouchPoints { get; set; }
        public string AccountIdentification1 { get; set; }
        public string AcquirerCode { get; set; }
        public string ActionCode { get; set; }
        public string AmountTrxn { get; set; }
        public string ApprovalCode { get; set; }
        public string B62 { get; set; }
        public string BatchID { get; set; }
        public string BatchStatus { get; set; }
        public string CaptureDate { get; set; }
        public string CardAcceptorTerminalID { get; set; }
        public bool ChallengeRequired { get; set; }
        public string CurrencyCode { get; set; }
        public DateTime? DateTime { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string DisplayData { get; set; }
        public string ExternalReceiptToken { get; set; }
        public string field63 { get; set; }
        public string FunctionCode { get; set; }
        public int HostID { get; set; }
        public bool isOfflinePinValid { get; set; }
        public string MerchantName { get; set; }
        public string MerchantType { get; set; }
        public string Message { get; set; }
        public string MessageTypeID { get; set; }
        public string MPGSOrderId { get; set; }
        public string MPGSTransactionId { get; set; }
        /// <summary>
        /// These two are declared here because this class derives from CubeResponseBase, not from
        /// CubeTerminalResponseBase, which carries the same two fields.
        /// </summary>
        public string MWActionCode { get; set; }
        public string MWMessage { get; set; }
        public string orderResult { get; set; }
        public string orderStatus { get; set; }
        public string PAN { get; set; }
        public string POSCondCode { get; set; }
        public string POSEntryMode { get; set; }
        public string ProcessingCode { get; set; }
        public string RetrievalRefNr { get; set; }
        public RoutingResult RoutingResult { get; set; }
        public string SignatureRequired { get; set; }
        [IgnoreDataMember]
        public new bool Success
        {
            // Only SuccessEnum.Success reads as true; any other enum value reads as false.
            get { return base.Success == SuccessEnum.Success; }
            // False writes Fail, so a value other than Success or Fail that was set earlier is
            // overwritten.
            set { base.Success = value ? SuccessEnum.Success : SuccessEnum.Fail; }
        }
        public long SystemReference { get; set; }
        public string SystemTraceNr { get; set; }
        public string TokenCard { get; set; }
        public string TokenCustomerId { get; set; }
        public string TransactionNo { get; set; }
        public string TxnResponseCode { get; set; }
        public string UniqueReferenceNumber { get; set; }
    }
}
