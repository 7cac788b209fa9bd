/*
 * Adds one terminal activation audit row per call, dropping the returned id.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TerminalActivationAuditDBHelper
    {
        public static void SaveAudit(TerminalActivationAudit audit)
        {
            DataAccess.Insert(audit, "Id");
        }
    }
}
