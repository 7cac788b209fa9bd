using System;
using System.Collections.Generic;

namespace Common.Message.FinancialTransactions.Merchant
{
    /// <summary>
    /// The request merchant's transactions
    /// </summary>
    public class CalculateTotalsReq : FinancialTransactionsFilter
    {
    }
}
