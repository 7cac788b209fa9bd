/*
 * Reads the WebPagesMembership row of one user, matched on UserId.
 */
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class webpages_MembershipDBHelper
    {
        public static WebPagesMembership Getwebpages_Membership(int userId)
        {
            return DataAccess.QueryFirst<WebPagesMembership>("SELECT * FROM \"WebPagesMembership\" WHERE \"UserId\" = @userId", new { userId });
        }
    }
}
