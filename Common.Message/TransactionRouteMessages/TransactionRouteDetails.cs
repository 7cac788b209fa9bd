using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionRouteMessages
{
    /// <summary>
    /// A route of a search, with its bank's code and name and its host's name
    /// </summary>
    public class TransactionRouteDetails : TransactionRoute
    {
        public string BankCode { get; set; }
        public string BankName { get; set; }
        public string HostName { get; set; }
        public int TotalCount { get; set; }
    }
}
