/*
 * Response carrying a list of audit action log entries; it stays null unless filled.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.AuditLogMessagess
{
    public class FetchAuditLogRes : TransformResponseBase
    {
        public List<AuditactionLog> AuditActions { get; set; }
    }
}
