/*
 * Holds the MDR figures for one transaction (TxnId): calculated and configured values, a flat
 * amount, min and max limits, and acquirer fees. It also keeps the amount, BIN and date ranges and
 * a template id.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionMDRInformation
    {
        public long Id { get; set; }
        public int? AggregatorId { get; set; }
        public long TxnId { get; set; }
        public decimal? MDRCalculateValue { get; set; }
        public decimal? MDRValue { get; set; }
        public long? MerchantMDRExpTemplateId { get; set; }
        public decimal? AcqFees { get; set; }
        public decimal? AmountFrom { get; set; }
        public decimal? AmountTo { get; set; }
        public string BinFrom { get; set; }
        public string BinTo { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public decimal? MaxMDRLimits { get; set; }
        /// <summary>
        /// MDRCalculationMethod is a free string, not an enum or int code.
        /// </summary>
        public string MDRCalculationMethod { get; set; }
        public decimal? MDRFlat { get; set; }
        public decimal? MinMDRLimits { get; set; }
        public int? TahweelScheme { get; set; }
    }
}
