/*
 * Looks up one BenefitAccount by its Id with a parameterised DataAccess query and returns the
 * mapped result.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BenefitAccountDBHelper
    {
        public static BenefitAccount GetBenefitAccount(long id)
        {
            return DataAccess.QueryFirst<BenefitAccount>("SELECT * FROM \"BenefitAccount\" WHERE \"Id\" = @id", new { id });
        }

    }
}
