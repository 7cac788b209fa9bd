/*
 * Response carrying the returned TransactionRoute objects in Routes, a list that is null until
 * assigned.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionRouteMessages
{
    public class FetchAllTransactionRouteRes : TransformResponseBase
    {
        public List<TransactionRoute> Routes { get; set; }
    }
}
