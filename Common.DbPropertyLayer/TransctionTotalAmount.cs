/*
 * Holds totals for one transaction type and message type: count, total amount, total fee and
 * currency description. TotalAmount may be null, while TotalFee cannot.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransctionTotalAmount
    {
        public string CurrencyDescribtion { get; set; }
        public int MessageTypeID { get; set; }
        public decimal? TotalAmount { get; set; }
        public decimal TotalFee { get; set; }
        public int TransactionCount { get; set; }
        public int TransactionTypeID { get; set; }
    }
}
