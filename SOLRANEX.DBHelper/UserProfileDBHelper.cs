using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UserProfileDBHelper
    {
        public static UserProfile GetUserProfile(int userId, bool isActiveOnly = false)
        {
            return DataAccess.QueryFirst<UserProfile>("SELECT * FROM \"UserProfile\" WHERE \"UserId\" = @userId", new { userId });
        }

        public static void SaveUserProfile(UserProfile profile)
        {
            DataAccess.Update(profile, "UserId");
        }
    }
}
