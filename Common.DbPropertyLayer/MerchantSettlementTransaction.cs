/*
 * Holds one transaction as it goes into merchant settlement, with its amounts, card and terminal,
 * the merchant and branch, the host, MDR results and the original transaction for refunds. MDR is
 * carried three ways: the method used, the rate and the resulting value, all nullable.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantSettlementTransaction
    {
        public string AcquiringInstitutionIdentificationCodePOS { get; set; }
        public string ReceiptToken { get; set; }
        public int AMSTransactionId { get; set; }
        /// <summary>
        /// AcqFees is an int? while FeeAmount is a decimal?, so the two are not interchangeable.
        /// </summary>
        public int? AcqFees { get; set; }
        public int? AggregatorId { get; set; }
        public decimal? Amount { get; set; }
        public string CardHolderName { get; set; }
        public string CardNo { get; set; }
        public int? CategoryCodeID { get; set; }
        public string CityName { get; set; }
        public string CountryName { get; set; }
        public string Currency { get; set; }
        public DateTime? Date { get; set; }
        public int DTFTxnActionCode { get; set; }
        public string ExternalReceiptNo { get; set; }
        public decimal? FeeAmount { get; set; }
        public int HostRefId { get; set; }
        /// <summary>
        /// ID is the long key of the row, separate from the int AMSTransactionId.
        /// </summary>
        public long ID { get; set; }
        public bool IsRefund { get; set; }
        public bool IsSettledByAggregator { get; set; }
        public bool IsSVAAccount { get; set; }
        public decimal? MDRCalculatedRate { get; set; }
        public decimal? MDRCalculatedValue { get; set; }
        public string MDRCalculationMethod { get; set; }
        public string MerchantAcquirerId { get; set; }
        public string MerchantAddress { get; set; }
        public string MerchantBranchCode { get; set; }
        public int MerchantBranchId { get; set; }
        public string MerchantFinancialAccount { get; set; }
        public decimal? MerchantId { get; set; }
        public int? MerchantRefId { get; set; }
        public string Mobile { get; set; }
        public string MVisaAccountNumber { get; set; }
        /// <summary>
        /// OriginalMerchantRefId and OriginalTxnId point back to the first transaction; they sit
        /// beside IsRefund and are null when there is nothing to point to.
        /// </summary>
        public int? OriginalMerchantRefId { get; set; }
        public long? OriginalTxnId { get; set; }
        public string TahweelMerchantID { get; set; }
        /// <summary>
        /// TerminalId is a non-null decimal, so an unset terminal reads as 0.
        /// </summary>
        public decimal TerminalId { get; set; }
        public string TerminalName { get; set; }
        public decimal? TipAmount { get; set; }
        /// <summary>
        /// TotalTransactionAmount is a long?, while Amount and TipAmount are decimal?, so adding
        /// them together needs a conversion.
        /// </summary>
        public long? TotalTransactionAmount { get; set; }
        public string TransactionReference { get; set; }
        public int TxnTypeId { get; set; }
        /// <summary>
        /// ResponseCode is nullable and is null when no code was recorded.
        /// </summary>
        public int? ResponseCode { get; set; }
    }
}
