using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayAccountDbHelper
    {
        public static MomoPayAccount GetMomoPayAccount(long momoPayAccountId)
        {
            return DataAccess.QueryFirst<MomoPayAccount>("SELECT * FROM \"MomoPayAccount\" WHERE \"Id\" = @momoPayAccountId", new { momoPayAccountId });
        }
    }
}
