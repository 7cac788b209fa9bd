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
    }
}
