using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UPGAccountDataDBHelper
    {
        public static UPGAccountData GetUPGAccountData(long? upgAccountId)
        {
            return DataAccess.QueryFirst<UPGAccountData>("SELECT * FROM \"UPGAccountData\" WHERE \"Id\" = @upgAccountId", new { upgAccountId });
        }
    }
}
