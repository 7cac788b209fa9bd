/*
 * Reads parameter UI tab rows, either all of them or one by its id.
 */
using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ParamtersUITabsDBHelper
    {
        public static List<ParamtersUITab> GetAllParamtersUITabs()
        {
            // Ties on DisplayOrder fall back to Id, which keeps the tab order stable.
            return DataAccess.Query<ParamtersUITab>("SELECT * FROM \"ParamtersUITab\" ORDER BY \"DisplayOrder\", \"Id\"");
        }

        public static ParamtersUITab GetParamtersUITab(int id)
        {
            return DataAccess.QueryFirst<ParamtersUITab>("SELECT * FROM \"ParamtersUITab\" WHERE \"Id\" = @id", new { id });
        }
    }
}
