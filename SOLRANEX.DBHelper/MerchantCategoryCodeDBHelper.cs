using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantCategoryCodeDBHelper
    {
        /// <summary>
        /// Returns the code whose Id matches.
        /// </summary>
        public static MerchantCategoryCode GetMerchantCategoryCode(int id)
        {
            return DataAccess.QueryFirst<MerchantCategoryCode>("SELECT * FROM \"MerchantCategoryCode\" WHERE \"Id\" = @id", new { id });
        }
        /// <summary>
        /// Reads the whole table ordered by Id, with no deletion or bank filter, so every stored
        /// code is listed.
        /// </summary>
        public static List<MerchantCategoryCode> GetAllMerchantCategoryCodes()
        {
            return DataAccess.Query<MerchantCategoryCode>("SELECT * FROM \"MerchantCategoryCode\" ORDER BY \"Id\"");
        }

    }
}
