/*
 * Carries a payment notification in which nearly every value is held as a string, including
 * amounts, tip, fees and dates. This class therefore neither parses nor checks formats, so the
 * sending and receiving sides must agree on them.
 */
using Common.Constants;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages
{
    public class NotifyPaymentReq
    {
        public string ActionCode { get; set; }
        public string AdditionalFees { get; set; }
        public string Amount { get; set; }
        public string AuthorizationDateTime { get; set; }
        public string Currency { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string MerchantId { get; set; }
        public string MerchantReference { get; set; }
        /// <summary>
        /// This is nullable, so a notification without a refund status leaves it null rather than
        /// taking the enum's default.
        /// </summary>
        public MOMOPayConstants.MomoRefundStatus? MomoRefundStatus { get; set; }
        public string ReferenceId { get; set; }
        public string Message { get; set; }
        public string NetworkReference { get; set; }
        public string OriginalTxnId { get; set; }
        public string PaidThrough { get; set; }
        public string PayerAccount { get; set; }
        public string PayerName { get; set; }
        public string SecureHash { get; set; }
        public string SID { get; set; }
        public string SubMerchantId { get; set; }
        public string SubTerminalId { get; set; }
        public string Status { get; set; }
        public string SystemReference { get; set; }
        public string TerminalId { get; set; }
        public string Tip { get; set; }
        public string Token { get; set; }
        /// <summary>
        /// The only non-string members are this TransactionTypeLookup and the nullable refund
        /// status.
        /// </summary>
        public TransactionTypeLookup TxnType { get; set; }
        /// <summary>
        /// CurrencyTwo and CurrencyTwoValue form a pair alongside Currency and Amount.
        /// </summary>
        public string CurrencyTwo { get; set; }
        public string CurrencyTwoValue { get; set; }
        public string CustomerMobile { get; set; }
        public string Email { get; set; }
        public string MerchantCustomerId { get; set; }
        public string MessageCustomer { get; set; }
    }
}
