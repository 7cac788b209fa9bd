using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    /// <summary>
    /// One page of the terminal's transactions and how many there are
    /// </summary>
    public class TransactionFilterRes : CubeTerminalResponseBase
    {
        public List<Transaction> Transactions { get; set; }
        public int TotalCount { get; set; }
    }
}
