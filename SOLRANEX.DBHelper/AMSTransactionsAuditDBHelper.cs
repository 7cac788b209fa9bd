using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class AMSTransactionsAuditDBHelper
    {
        public static void SaveAMSTransactionAudit(AMSTransactionsAudit amsTransactionsAudit)
        {
            throw new NotImplementedException(); // GAP
        }

    }
}
