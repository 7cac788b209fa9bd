/*
 * Manages the approval module access rows granted to a user. The rows can be listed per user,
 * added one by one, and removed either singly by Id or all at once for a user.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ApprovalModuleAccessDBHelper
    {
        public static List<ApprovalModuleAccess> GetApprovalModuleAccessByUserId(int userId)
        {
            return DataAccess.Query<ApprovalModuleAccess>("SELECT * FROM \"ApprovalModuleAccess\" WHERE \"UserId\" = @userId", new { userId });
        }

        public static void SaveApprovalModuleAccess(ApprovalModuleAccess access)
        {
            DataAccess.Insert(access, "Id");
        }

        public static void DeleteApprovalModuleAccessById(long id)
        {
            DataAccess.Execute("DELETE FROM \"ApprovalModuleAccess\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// Clears every access row of the user. This is one way to replace a user's whole set
        /// before saving new rows.
        /// </summary>
        public static void DeleteApprovalModuleAccessByUserId(int userId)
        {
            DataAccess.Execute("DELETE FROM \"ApprovalModuleAccess\" WHERE \"UserId\" = @userId", new { userId });
        }
    }
}
