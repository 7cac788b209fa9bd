/*
 * Request for a CSV file of the filtered transactions, which can be limited to one merchant
 * through FilterMerchantId.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.FinancialTransactions.Operation
{
    public class CSVFileReq : FinancialTransactionsFilter
    {
        public string FilterMerchantId { get; set; }
    }
}
