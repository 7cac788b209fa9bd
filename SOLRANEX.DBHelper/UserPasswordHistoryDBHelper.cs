/*
 * Adds one password history row through DataAccess.Insert, with Id as the key column.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UserPasswordHistoryDBHelper
    {
        public static void SaveUserProfile(UserPasswordHistory passwordHistory)
        {
            DataAccess.Insert(passwordHistory, "Id");
        }
    }
}
