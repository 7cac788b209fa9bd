/*
 * Request naming one route by a long Id, which reads 0 if never set.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionRouteMessages
{
    public class DeleteTransactionRouteReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
