/*
 * Lists every file category ordered by id, opening and closing its own connection for the read.
 */
using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class FileCategoriesDBHelper
    {
        public static List<FileCategory> GetAllFileCategories()
        {
            return DataAccess.Query<FileCategory>("SELECT * FROM \"FileCategory\" ORDER BY \"Id\"");
        }
    }
}
