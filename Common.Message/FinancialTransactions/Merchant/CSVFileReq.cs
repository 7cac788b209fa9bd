/*
 * Request for a merchant's CSV file of the transactions that the inherited filter selects.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.FinancialTransactions.Merchant
{
    public class CSVFileReq : FinancialTransactionsFilter
    {
    }
}
