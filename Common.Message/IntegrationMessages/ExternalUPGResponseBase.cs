/*
 * One flat response shape shared by UPG answers, so members that a given answer lacks stay at
 * their defaults: null for strings, lists and nullables, false for flags, and zero for numbers.
 */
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
        /// <summary>
        /// Success is a string, not a bool, unlike the flags around it.
        /// </summary>
        public string Success { get; set; }
        /// <summary>
        /// SystemReference and Date are nullable and can stay null when absent.
        /// </summary>
        public int? SystemReference { get; set; }
        public string TxnDate { get; set; }
        public string TxnId { get; set; }
        public string Validity { get; set; }
        /// <summary>
        /// Errors stays null unless assigned; it is not set up as an empty list.
        /// </summary>
        public List<string> Errors { get; set; }
        public string ErrorTicket { get; set; }
        public string ExportFileUrl { get; set; }
        public bool IsLockForPipelineApproval { get; set; }
        public bool IsSubmittedForApproval { get; set; }
        public string NetworkReference { get; set; }
        public long PipelineId { get; set; }
        // UPG's answer to a transaction status check (paylink.svc/api/CheckTxnStatus), as CheckTxnStatusService reads it
        public int AmountTrxn { get; set; }
        /// <summary>
        /// CubeTxnId is a long, while TxnId and SystemTxnId are strings.
        /// </summary>
        public long CubeTxnId { get; set; }
        public DateTime? Date { get; set; }
        public string ExternalTxnId { get; set; }
        public bool IsAlreadyPaid { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsMVisaPaid { get; set; }
        public bool IsPaid { get; set; }
        public bool IsReachedMaxNumOfPayment { get; set; }
        public bool IsTahweelPaid { get; set; }
        public string PaidThrough { get; set; }
        public string Payer { get; set; }
        public string PayerName { get; set; }
        public string Reference { get; set; }
        public string Scheme { get; set; }
        public string SystemTxnId { get; set; }
    }
}
