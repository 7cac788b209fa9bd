/*
 * Request for audit detail logs; it adds no filter fields to its base.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.AuditLogMessagess
{
    public class SearchAuditDetailsLogReq : TransformRequestBase
    {
    }
}
