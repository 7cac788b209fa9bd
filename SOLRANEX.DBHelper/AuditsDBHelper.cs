using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AuditsDBHelper
    {
        /// <summary>
        /// The first action logged under the audit session, if any
        /// </summary>
        public static AuditactionLog GetAuditActionsBySessionIdSelectOne(string auditSessionId, int pageIndex, int pageSize)
        {
            return DataAccess.QueryFirst<AuditactionLog>(
                "SELECT l.* FROM \"AuditactionLog\" l JOIN \"Audit\" a ON a.\"AuditId\" = l.\"AuditId\" WHERE a.\"SessionId\" = @auditSessionId ORDER BY l.\"Id\" LIMIT 1",
                new { auditSessionId });
        }

        public static int SaveAudit(Audit audit)
        {
            return (int)DataAccess.Insert(audit, "AuditId");
        }
    }
}
