using System;

namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// A terminal of a dashboard table: its transactions of the period and the date of its last transaction
    /// </summary>
    public class DashboardTerminal
    {
        public int NodeId { get; set; }
        public decimal TerminalId { get; set; }
        public string Name { get; set; }
        public int? MerchantRefId { get; set; }
        public string MerchantName { get; set; }
        public int TransactionsCount { get; set; }
        public DateTime? LastTransactionDate { get; set; }
        public int TotalCount { get; set; }
    }
}
