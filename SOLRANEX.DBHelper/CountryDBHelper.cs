/*
 * Reads one country by id through DataAccess; a null id matches no row, so nothing comes back.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class CountryDBHelper
    {
        public static Country GetCountry(long? countryId)
        {
            return DataAccess.QueryFirst<Country>("SELECT * FROM \"Country\" WHERE \"Id\" = @countryId", new { countryId });
        }
    }
}
