/*
 * Holds one row of a transaction fraud report.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionFraudReport
    {
        /// <summary>
        /// Amounts and fees here are strings, not decimals, so they need parsing before any
        /// arithmetic.
        /// </summary>
        public string AcquirerFees { get; set; }
        public string AcquirerID { get; set; }
        public string AuthResponseCode { get; set; }
        public string ConsumerAmount { get; set; }
        public string Currency { get; set; }
        public string MDRValue { get; set; }
        public string MerchantId { get; set; }
        public string NetworkReferenceNumber { get; set; }
        public string NPSEncryptedCardNo { get; set; }
        public long? OriginalTransactionID { get; set; }
        public string PAN { get; set; }
        public string SystemTransactionID { get; set; }
        public string TerminalID { get; set; }
        /// <summary>
        /// TerminalType and TransactionType are ints that read 0 when unset. OriginalTransactionID
        /// and TransactionDate are the only nullable values in this type.
        /// </summary>
        public int TerminalType { get; set; }
        public string TipsorConvFees { get; set; }
        public string TransactionAmount { get; set; }
        public DateTime? TransactionDate { get; set; }
        public string TransactionNetAmount { get; set; }
        public int TransactionType { get; set; }
    }
}
