/*
 * Gathers what a receipt for one transaction shows: amounts, card and auth details, merchant name
 * and address, terminal, batch, references and response code. A mono logo and a signature are kept
 * as raw bytes.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionReceipt
    {
        /// <summary>
        /// Several ids that are numeric on Transaction, such as AggregatorId, MerchantRefId,
        /// TerminalNodeId and BatchNo, are strings here.
        /// </summary>
        public string AggregatorId { get; set; }
        public decimal Amount { get; set; }
        public string AuthCode { get; set; }
        public long BankId { get; set; }
        public string BatchNo { get; set; }
        public string CardHolderName { get; set; }
        public string CardNo { get; set; }
        public string Currency { get; set; }
        public int? CurrencyId { get; set; }
        public DateTime Date { get; set; }
        public string ExtraInformation { get; set; }
        public decimal? FeeAmount { get; set; }
        public int HostRefID { get; set; }
        public long Id { get; set; }
        public string InstallCampaign { get; set; }
        public bool? IsOfflinePinValid { get; set; }
        public bool? IsOnlinePinValid { get; set; }
        public string MerchantAddress { get; set; }
        public string MerchantCity { get; set; }
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public string MerchantRefId { get; set; }
        public string MerchRefTxn { get; set; }
        /// <summary>
        /// MonoLogo and Signature are byte arrays and stay null when no data is set.
        /// </summary>
        public byte[] MonoLogo { get; set; }
        public string ReceiptNo { get; set; }
        public string ReceiptToken { get; set; }
        public int ResponseCode { get; set; }
        public string RRN { get; set; }
        public byte[] Signature { get; set; }
        public string STAN { get; set; }
        public decimal TerminalId { get; set; }
        public string TerminalName { get; set; }
        public string TerminalNodeId { get; set; }
        /// <summary>
        /// TipAmount is a nullable int, while FeeAmount is a nullable decimal, so the two hold
        /// values of different types.
        /// </summary>
        public int? TipAmount { get; set; }
        public string TransactionMethod { get; set; }
        public int TxnTypeId { get; set; }
        public bool HasToken { get; set; }
    }
}
