/*
 * Writes one shadow balance audit row per call; the returned id is dropped.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ShadowBalanceAuditDBHelper
    {
        public static void ShadowBalanceAuditInsert(ShadowBalanceAudit entity)
        {
            DataAccess.Insert(entity, "Id");
        }
    }
}
