/*
 * Plain model with no base type, pairing a MerchantName with a nullable Amount and CurrencyID.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class TransactionsDataGrouped
    {
        public decimal? Amount { get; set; }
        public int? CurrencyID { get; set; }
        public string MerchantName { get; set; }
    }
}
