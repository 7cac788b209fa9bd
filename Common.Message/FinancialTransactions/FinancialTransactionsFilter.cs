using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions
{
    /// <summary>
    /// The transactions of a period (of a type, of a response) that the financial transactions operations read
    /// </summary>
    public class FinancialTransactionsFilter : PayLinkRequestBase
    {
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public int TransactionTypeId { get; set; }
        public int? ResponseCode { get; set; }
    }
}
