/*
 * Response type that adds no members to TransformResponseBase.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SaveBulkDisputeRes : TransformResponseBase
    {
    }
}
