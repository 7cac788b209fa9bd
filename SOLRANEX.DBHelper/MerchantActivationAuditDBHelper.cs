/*
 * Appends merchant activation audit entries; each save inserts a new row and returns Insert's
 * result.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class MerchantActivationAuditDBHelper
    {
        public static long SaveAudit(MerchantActivationAudit merchantActivationAudit)
        {
            return DataAccess.Insert(merchantActivationAudit, "Id");
        }

    }
}
