using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ShadowBalanceAuditDBHelper
    {
        public static void ShadowBalanceAuditInsert(ShadowBalanceAudit entity)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
