/*
 * One row of an AMS transaction search, holding the transaction id, merchant identity, amounts,
 * fees, type and date, with balance and total fields repeated on each row.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class AMSTransactionSearch
    {
        public short? CurrencyID { get; set; }
        public long TxnId { get; set; }
        public string MerchantID { get; set; }
        public string MerchantName { get; set; }
        public string MerchantRefID { get; set; }
        /// <summary>
        /// Among the per-transaction amounts, NetAmount is the only non-nullable one, so it reads 0
        /// when unset while the other amounts read null.
        /// </summary>
        public decimal NetAmount { get; set; }
        public decimal? AcqFees { get; set; }
        public decimal? Amount { get; set; }
        public decimal? ConsumerAmount { get; set; }
        public decimal? ConvFees { get; set; }
        public int CRDRType { get; set; }
        /// <summary>
        /// DecimalPlace is a nullable int, unlike the plain DecimalFraction ints on the response
        /// classes.
        /// </summary>
        public int? DecimalPlace { get; set; }
        public decimal? MDRCalcValue { get; set; }
        public decimal? Tips { get; set; }
        public string TransactionType { get; set; }
        public int? TransactionTypeID { get; set; }
        public DateTime? TrxnDate { get; set; }
        public string URN { get; set; }
        /// <summary>
        /// MerchantAllBalance, MerchantBalance, TotalAmount, TotalCount and TotalNetAmount repeat
        /// on each row and mirror the same names on SearchAMSTransactionRes.
        /// </summary>
        public decimal MerchantAllBalance { get; set; }
        public decimal MerchantBalance { get; set; }
        public decimal? TotalAmount { get; set; }
        public int TotalCount { get; set; }
        public decimal? TotalNetAmount { get; set; }
    }
}
