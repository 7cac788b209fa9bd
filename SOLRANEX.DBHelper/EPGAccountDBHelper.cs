/*
 * Reads one EPG account by id; when no row matches, QueryFirst yields the default rather than
 * throwing.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class EPGAccountDBHelper
    {
        public static EPGAccount GetEPGAccount(long id)
        {
            return DataAccess.QueryFirst<EPGAccount>("SELECT * FROM \"EPGAccount\" WHERE \"Id\" = @id", new { id });
        }

    }
}
