/*
 * Plain model with no base type, keyed by TransactionTypeID and MessageTypeID. It holds a count, a
 * total amount and a total fee, the fee inputs (flat fee, percentage, and the percentage's min and
 * max) and currency text. Only TotalFee and the three ints are non-nullable, and nothing here
 * computes TotalFee from the inputs.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages.TransactionModels
{
    public class TransactionTotalAmountModel
    {
        public string CurrencyDescribtion { get; set; }
        public decimal? FlatFee { get; set; }
        public int MessageTypeID { get; set; }
        public decimal? Percentage { get; set; }
        public decimal? PercentMax { get; set; }
        public decimal? PercentMin { get; set; }
        public decimal? TotalAmount { get; set; }
        public decimal TotalFee { get; set; }
        public int TransactionCount { get; set; }
        public int TransactionTypeID { get; set; }
        public string TransactionTypeName { get; set; }
    }
}
