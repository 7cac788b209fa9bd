/*
 * Reads currencies through DataAccess: the whole list ordered by id, or one by id, where a missing
 * id gives the default rather than an exception.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class CurrencyDBHelper
    {
        public static List<Currency> GetAllCurrencies()
        {
            return DataAccess.Query<Currency>("SELECT * FROM \"Currency\" ORDER BY \"Id\"");
        }

        public static Currency GetCurrency(long id)
        {
            return DataAccess.QueryFirst<Currency>("SELECT * FROM \"Currency\" WHERE \"Id\" = @id", new { id });
        }
    }
}
