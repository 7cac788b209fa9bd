/*
 * Response carrying one TransactionRoute in Route, which stays null unless it is assigned.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionRouteMessages
{
    public class FetchTransactionRouteRes : TransformResponseBase
    {
        public TransactionRoute Route { get; set; }
    }
}
