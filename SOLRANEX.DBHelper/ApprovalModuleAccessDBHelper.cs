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
    }
}
