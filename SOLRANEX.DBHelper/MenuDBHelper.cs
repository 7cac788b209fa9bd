using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MenuDBHelper
    {
        /// <summary>
        /// The menu entries that the role may open
        /// </summary>
        public static List<Menu> GetUserMenu(string userRole)
        {
            return DataAccess.Query<Menu>("SELECT * FROM \"Menu\" WHERE \"RoleName\" = @userRole ORDER BY \"MenuId\"", new { userRole });
        }
    }
}
