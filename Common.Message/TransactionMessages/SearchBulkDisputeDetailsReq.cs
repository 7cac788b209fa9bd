/*
 * Request naming one BulkDisputeMasterId. Because it is a non-nullable long, it reads 0 if never
 * set.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchBulkDisputeDetailsReq : TransformRequestBase
    {
        public long BulkDisputeMasterId { get; set; }
    }
}
