using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages.TransactionModels
{
    public class TransactionTotalAmountModel
    {
        public string CurrencyDescribtion { get; set; }
        public decimal? FlatFee { get; set; }
        public int MessageTypeID { get; set; }
        public string Percentage { get; set; }
        public string PercentMax { get; set; }
        public string PercentMin { get; set; }
        public decimal? TotalAmount { get; set; }
        public int TotalFee { get; set; }
        public string TransactionCount { get; set; }
        public int TransactionTypeID { get; set; }
        public string TransactionTypeName { get; set; }
    }
}
