/*
 * Result of an audit log search: AuditSessionReport entries plus a separate TotalCount; the list
 * stays null unless filled.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.AuditLogMessagess
{
    public class SearchAuditLogRes : TransformResponseBase
    {
        public List<AuditSessionReport> AuditLogs { get; set; }
        public int TotalCount { get; set; }
    }
}
