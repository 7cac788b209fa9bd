/*
 * Response bundling a Transaction entity with display details around it: bank, branch and merchant
 * names, device and network fields, refund and void settings, source and type names, and a message
 * format.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchTransactionRes : TransformResponseBase
    {
        public long? BankId { get; set; }
        public string BankName { get; set; }
        public string BranchName { get; set; }
        /// <summary>
        /// DecimalFraction is a plain int that defaults to 0, as on the other responses in this
        /// namespace.
        /// </summary>
        public int DecimalFraction { get; set; }
        public string DeviceFingerprint { get; set; }
        public bool EnableMultiRefund { get; set; }
        public string HostName { get; set; }
        public string IPAddress { get; set; }
        public bool IsVoidEnabled { get; set; }
        public long? MerchantBranchId { get; set; }
        public string MerchantName { get; set; }
        public int OrderSource { get; set; }
        /// <summary>
        /// RefundButton is an int rather than a bool, matching FetchTransactionReceiptRes.
        /// </summary>
        public int RefundButton { get; set; }
        public string RefundReason { get; set; }
        public string RefundSource { get; set; }
        public string RefundUserCreator { get; set; }
        public string TerminalTypeName { get; set; }
        public Transaction Transaction { get; set; }
        /// <summary>
        /// TransactionMessageFormat uses the MessageFormat type, while FetchTransactionReceiptRes
        /// carries its format as a string.
        /// </summary>
        public MessageFormat TransactionMessageFormat { get; set; }
        public string TransactionMethod { get; set; }
        public string TransactionResponseCode { get; set; }
        public string TransactionTypeName { get; set; }
        public string TxnSource { get; set; }
    }
}
