/*
 * Writes one balance audit row per call, as an insert keyed by Id.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AMSBalanceAuditDBHelper
    {
        public static void SaveAMSBalanceLog(AMSBalanceAudit entity)
        {
            DataAccess.Insert(entity, "Id");
        }
    }
}
