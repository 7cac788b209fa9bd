/*
 * Records a user action against the audit of its session and answers that audit's id. When the
 * session has no action yet, the request's UserAudit is saved first to make a new audit.
 */
using System;
using Common.Message.AuditLogMessagess;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.LogManagement
{
    public class LogAudit : LogAudit<LogAuditReq, LogAuditRes>
    {
    }

    /// <summary>
    /// Logs a user's action under the audit of its session, making the audit on the session's first action
    /// </summary>
    public class LogAudit<T, R> : TransformOperationBase<T, R>
        where T : LogAuditReq, new()
        where R : LogAuditRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var first = AuditsDBHelper.GetAuditActionsBySessionIdSelectOne(requestParameter.UserAudit.SessionId, 0, 0);
            // The id SaveAudit returns is stored with this action, so the session's next action
            // finds it and reuses the same audit.
            requestParameter.UserAction.AuditId = first != null ? first.AuditId : AuditsDBHelper.SaveAudit(requestParameter.UserAudit);
            // The action time is taken here from the server's local clock and overwrites any value
            // the caller sent.
            requestParameter.UserAction.ActionDate = DateTime.Now;
            AuditActionLogDBHelper.SaveAuditActionLog(requestParameter.UserAction);
            responseParameter.AuditId = requestParameter.UserAction.AuditId;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
