/*
 * Looks up one tokenization account by its Id column, using QueryFirst to read the first matching
 * row.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class TokenizationAccountDBHelper
    {
        public static TokenizationAccount GetTokenizationAccount(long id)
        {
            return DataAccess.QueryFirst<TokenizationAccount>("SELECT * FROM \"TokenizationAccount\" WHERE \"Id\" = @id", new { id });
        }

    }
}
