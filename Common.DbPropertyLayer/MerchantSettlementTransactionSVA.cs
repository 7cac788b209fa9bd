/*
 * Carries one settlement-transaction row as plain auto-properties with no logic. Its amounts, fees
 * and rates are nullable decimals, so an unset or database-null value reads as null, not zero.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantSettlementTransactionSVA
    {
        public int? AcqFees { get; set; }
        public int? AggregatorId { get; set; }
        public decimal? Amount { get; set; }
        public int AMSTransactionId { get; set; }
        public DateTime? Date { get; set; }
        public decimal? FeeAmount { get; set; }
        public int HostRefId { get; set; }
        public long ID { get; set; }
        public bool IsSettled { get; set; }
        public bool IsSettledByAggregator { get; set; }
        public decimal? MDRCalculatedRate { get; set; }
        public decimal? MDRCalculatedValue { get; set; }
        public string MDRCalculationMethod { get; set; }
        /// <summary>
        /// MerchantId is a nullable decimal, but TerminalId below is a non-nullable decimal that
        /// reads 0 when unset. Code that compares these ids with those of other classes must match
        /// these numeric types, not strings.
        /// </summary>
        public decimal? MerchantId { get; set; }
        public int? MerchantRefId { get; set; }
        public decimal? NetAmount { get; set; }
        public decimal? NetAmountAgg { get; set; }
        public int? OriginalMerchantRefId { get; set; }
        public long? OriginalTxnId { get; set; }
        public decimal TerminalId { get; set; }
        public decimal? TipAmount { get; set; }
        public decimal? TotalTransactionAmount { get; set; }
        public string TransactionType { get; set; }
        public int TxnTypeId { get; set; }
    }
}
