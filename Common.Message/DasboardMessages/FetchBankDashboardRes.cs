/*
 * Response that carries a bank dashboard's counts of merchants, terminals and transactions, plus a
 * list of dashboard amounts, for FetchBankDashboardReq.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.DasboardMessages
{
    public class FetchBankDashboardRes : TransformResponseBase
    {
        public int MerchantsCount { get; set; }
        public int TerminalsCount { get; set; }
        public int ActiveTerminalsCount { get; set; }
        /// <summary>
        /// Inactive terminals are the terminals that stored no transaction in the period, as
        /// FetchInactiveTerminalTableReq defines them.
        /// </summary>
        public int InactiveTerminalsCount { get; set; }
        public int TransactionsCount { get; set; }
        public int ApprovedTransactionsCount { get; set; }
        public int DeclinedTransactionsCount { get; set; }
        public List<DashboardAmount> Amounts { get; set; }
    }
}
