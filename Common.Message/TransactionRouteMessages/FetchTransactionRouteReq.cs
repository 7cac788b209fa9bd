/*
 * Request naming a single route by its long Id, which is 0 when unset.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionRouteMessages
{
    public class FetchTransactionRouteReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
