using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class WalletAccountDBHelper
    {
        public static WalletAccount GetWalletAccountById(long id)
        {
            return DataAccess.QueryFirst<WalletAccount>("SELECT * FROM \"WalletAccount\" WHERE \"Id\" = @id", new { id });
        }
    }
}
