/*
 * A single request type on ExternalUPGRequestBase that mixes payment and QR fields (amount, fees,
 * bill and loyalty data, merchant and terminal ids, QR kind flags) with card data, refund details,
 * user and session context, and export flags.
 */
using System;
using System.Collections.Generic;
using Common.Message.IntegrationMessages;

namespace Common.Message.IntegrationMessages.UPG
{
    public class UPGReq : ExternalUPGRequestBase
    {
        public decimal? Amount { get; set; }
        public string BillNumber { get; set; }
        public string ConsumerMobileNumber { get; set; }
        public decimal ConvenienceFeeFixed { get; set; }
        public decimal ConvenienceFeePercentage { get; set; }
        /// <summary>
        /// Currency is an int code. Amount is nullable, while both convenience fees are not.
        /// </summary>
        public int Currency { get; set; }
        public string CustomerLabel { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string LoyaltyNumber { get; set; }
        public int MaxNumberOfPayment { get; set; }
        public string MerchantId { get; set; }
        public string MerchantReference { get; set; }
        /// <summary>
        /// mVisaQR and TahweelQR are separate bools, so both can be true or both false; nothing
        /// here makes them exclusive.
        /// </summary>
        public bool mVisaQR { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string SecureHash { get; set; }
        public bool TahweelQR { get; set; }
        public string TerminalId { get; set; }
        public bool Tip { get; set; }
        public string Validity { get; set; }
        public string AuditLogSessionId { get; set; }
        public string CardHolderName { get; set; }
        public long? CurrentUserBankId { get; set; }
        public int? CurrentUserId { get; set; }
        public string CVV2 { get; set; }
        /// <summary>
        /// DateExpiration and ExpiryDate are two separate strings, so a reader must know which one
        /// a given caller fills.
        /// </summary>
        public string DateExpiration { get; set; }
        public string ExpiryDate { get; set; }
        public bool HasToken { get; set; }
        public bool IsForExport { get; set; }
        public bool IsForPDFExport { get; set; }
        public bool IsServiceRefund { get; set; }
        public string PAN { get; set; }
        public long? PipelineParentId { get; set; }
        public string RefundReason { get; set; }
        public string RequestIp { get; set; }
        public string SessionId { get; set; }
        /// <summary>
        /// TransactionId, TxnId and SystemReference are three distinct longs, and each stays 0 when
        /// unset.
        /// </summary>
        public long TransactionId { get; set; }
        public long TxnId { get; set; }
        public long SystemReference { get; set; }
        /// <summary>
        /// UserName and UserPassword travel in the same object as card fields such as PAN and CVV2.
        /// </summary>
        public string UserName { get; set; }
        public string UserPassword { get; set; }
    }
}
