using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class AMSBalanceAuditDBHelper
    {
        public static void SaveAMSBalanceLog(AMSBalanceAudit amsbalaceaudit)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
