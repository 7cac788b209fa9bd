/*
 * Request to log one user action and its audit record, given as AuditactionLog and Audit objects.
 */
using Framework.Definitions.Transform;
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace Common.Message.AuditLogMessagess
{
    public class LogAuditReq : TransformRequestBase
    {
        public AuditactionLog UserAction { get; set; }
        public Audit UserAudit { get; set; }
    }
}
