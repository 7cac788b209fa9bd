/*
 * Returns the audit action log entries for the audit id in the request. The non-generic
 * FetchAuditActions binds the generic operation to FetchAuditLogReq and FetchAuditLogRes.
 */
using Common.Message.AuditLogMessagess;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.LogManagement
{
    public class FetchAuditActions : FetchAuditActions<FetchAuditLogReq, FetchAuditLogRes>
    {
    }

    /// <summary>
    /// The actions logged under one audit (one user's session)
    /// </summary>
    public class FetchAuditActions<T, R> : TransformOperationBase<T, R>
        where T : FetchAuditLogReq, new()
        where R : FetchAuditLogRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // A null AuditId is looked up as 0.
            responseParameter.AuditActions = AuditActionLogDBHelper.GetAuditActions(requestParameter.AuditId.GetValueOrDefault());
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
