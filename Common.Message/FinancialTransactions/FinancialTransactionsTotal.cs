using System;
using System.Collections.Generic;

namespace Common.Message.FinancialTransactions
{
    /// <summary>
    /// The count and amount of the transactions of a type
    /// </summary>
    public class FinancialTransactionsTotal
    {
        public int TransactionTypeId { get; set; }
        public string TransactionTypeName { get; set; }
        public int Count { get; set; }
        public decimal Amount { get; set; }
    }
}
