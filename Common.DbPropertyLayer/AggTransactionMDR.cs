/*
 * Holds the MDR applied to one transaction: the computed value, together with the rule's amount,
 * BIN and date ranges, its limits and its calculation method.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class AggTransactionMDR
    {
        public long Id { get; set; }
        public decimal? CalculatedValue { get; set; }
        public decimal? MDRValue { get; set; }
        public long TransactionId { get; set; }
        public decimal? AcqFees { get; set; }
        public decimal? AmountFrom { get; set; }
        public decimal? AmountTo { get; set; }
        /// <summary>
        /// The BIN bounds are strings, so comparing them as text orders them by character and not
        /// by numeric value.
        /// </summary>
        public string BinFrom { get; set; }
        public string BinTo { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public decimal? MaxMDRLimits { get; set; }
        public string MDRCalculationMethod { get; set; }
        public decimal? MDRFlat { get; set; }
        public decimal? MinMDRLimits { get; set; }
        public int? TahweelScheme { get; set; }
    }
}
