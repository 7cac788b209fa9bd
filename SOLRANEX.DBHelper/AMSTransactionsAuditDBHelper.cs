/*
 * Writes one AMS transaction audit row per call, as an insert keyed by Id.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class AMSTransactionsAuditDBHelper
    {
        public static void SaveAMSTransactionAudit(AMSTransactionsAudit entity)
        {
            DataAccess.Insert(entity, "Id");
        }
    }
}
