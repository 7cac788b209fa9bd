/*
 * Fetches a bank's Tahweel scheme, or a single scheme by its id.
 */
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TahweelSchemeDBHelper
    {
        /// <summary>
        /// The bank's Tahweel (Meeza Digital) scheme
        /// </summary>
        public static TahweelScheme GetTahweelSchemeByBankId(long bankId)
        {
            // The bank is matched on CubeBankId; where a bank has several schemes, the one with
            // the lowest Id is returned.
            return DataAccess.QueryFirst<TahweelScheme>("SELECT * FROM \"TahweelScheme\" WHERE \"CubeBankId\" = @bankId ORDER BY \"Id\" LIMIT 1", new { bankId });
        }
        public static TahweelScheme GetTahweelScheme(long tahweelSchemeId)
        {
            return DataAccess.QueryFirst<TahweelScheme>("SELECT * FROM \"TahweelScheme\" WHERE \"Id\" = @tahweelSchemeId", new { tahweelSchemeId });
        }

    }
}
