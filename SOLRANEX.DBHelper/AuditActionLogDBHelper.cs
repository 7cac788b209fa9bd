using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AuditActionLogDBHelper
    {
        public static long SaveAuditActionLog(AuditactionLog auditAction)
        {
            return DataAccess.Insert(auditAction, "Id");
        }
    }
}
