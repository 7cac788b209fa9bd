using System;
using System.Collections.Generic;

namespace Common.Message.FinancialTransactions.Operation
{
    /// <summary>
    /// The bank's transactions (a merchant's where one is named), read by a user of the request merchant's bank
    /// </summary>
    public class CalculateTotalsReq : FinancialTransactionsFilter
    {
        public string FilterMerchantId { get; set; }
    }
}
