/*
 * Reads one ApplePayAccount by primary key with a parameterised DataAccess query and returns
 * whatever QueryFirst maps from it.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ApplePayAccountDBHelper
    {
        public static ApplePayAccount GetApplePayAccount(long id)
        {
            return DataAccess.QueryFirst<ApplePayAccount>("SELECT * FROM \"ApplePayAccount\" WHERE \"Id\" = @id", new { id });
        }

    }
}
