/*
 * Result of an audit details search: AuditDetailsLog entries plus a separate TotalCount; the list
 * stays null unless filled.
 */
using Framework.Definitions;
using Framework.Definitions.Transform;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.AuditLogMessagess
{
    public class SearchAuditDetailsLogRes : TransformResponseBase
    {
        public List<AuditDetailsLog> AuditDetailsLog { get; set; }
        public int TotalCount { get; set; }
    }
}
