/*
 * Returns TransactionRouteDetails rows and a TotalCount. Each row also has its own TotalCount
 * property, separate from this one.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionRouteMessages
{
    public class SearchTransactionRouteRes : TransformResponseBase
    {
        public List<TransactionRouteDetails> Routes { get; set; }
        public int TotalCount { get; set; }
    }
}
