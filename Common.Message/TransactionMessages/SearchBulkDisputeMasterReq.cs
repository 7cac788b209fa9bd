/*
 * Request that adds no members of its own to TransformRequestBase.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchBulkDisputeMasterReq : TransformRequestBase
    {
    }
}
