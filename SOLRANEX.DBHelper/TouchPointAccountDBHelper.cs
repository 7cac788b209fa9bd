/*
 * Looks up one touch point account by its Id column, using QueryFirst to read the first matching
 * row.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TouchPointAccountDBHelper
    {
        public static TouchPointAccount GetTouchPointAccount(long id)
        {
            return DataAccess.QueryFirst<TouchPointAccount>("SELECT * FROM \"TouchPointAccount\" WHERE \"Id\" = @id", new { id });
        }

    }
}
