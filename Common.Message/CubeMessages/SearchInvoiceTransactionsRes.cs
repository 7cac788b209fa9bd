using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// One page of the terminal's invoice payments and how many there are
    /// </summary>
    public class SearchInvoiceTransactionsRes : CubeTerminalResponseBase
    {
        public List<Transaction> Transactions { get; set; }
        public int TotalCount { get; set; }
    }
}
