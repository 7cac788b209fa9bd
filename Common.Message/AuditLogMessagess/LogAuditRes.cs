/*
 * Response to a log request, returning the int AuditId of the stored audit.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.AuditLogMessagess
{
    public class LogAuditRes : TransformResponseBase
    {
        public int AuditId { get; set; }
    }
}
