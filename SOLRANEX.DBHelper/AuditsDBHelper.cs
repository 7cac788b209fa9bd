using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.AuditLogMessagess;

namespace SOLRANEX.DBHelper
{
    public static class AuditsDBHelper
    {
        /// <summary>
        /// The first action logged under the audit session, if any
        /// </summary>
        public static AuditactionLog GetAuditActionsBySessionIdSelectOne(string auditSessionId, int pageIndex = 0, int pageSize = 1)
        {
            return DataAccess.QueryFirst<AuditactionLog>(
                "SELECT l.* FROM \"AuditactionLog\" l JOIN \"Audit\" a ON a.\"AuditId\" = l.\"AuditId\" WHERE a.\"SessionId\" = @auditSessionId ORDER BY l.\"Id\" LIMIT 1",
                new { auditSessionId });
        }

        public static int SaveAudit(Audit audit)
        {
            return (int)DataAccess.Insert(audit, "AuditId");
        }

        /// <summary>
        /// The users' sessions (audits) of the user asked, or all: when each began and ended and how many actions it had
        /// </summary>
        public static List<AuditSessionReport> SearchAudits(SearchAuditLogReq request)
        {
            return DataAccess.Query<AuditSessionReport>(
                "SELECT a.\"UserName\", COALESCE(min(l.\"ActionDate\"), a.\"CreationDate\") AS \"MinActionDate\", COALESCE(max(l.\"ActionDate\"), a.\"CreationDate\") AS \"MaxActionDate\", count(l.\"Id\") AS \"AuditCounts\", " +
                "count(*) OVER () AS \"TotalCount\" FROM \"Audit\" a LEFT JOIN \"AuditactionLog\" l ON l.\"AuditId\" = a.\"AuditId\" " +
                "WHERE @userName::text IS NULL OR a.\"UserName\" ILIKE '%' || @userName::text || '%' GROUP BY a.\"AuditId\", a.\"UserName\", a.\"CreationDate\" ORDER BY a.\"AuditId\" DESC",
                new { userName = request.UserName });
        }
    }
}
