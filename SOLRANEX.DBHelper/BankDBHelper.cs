using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BankDBHelper
    {
        public static Bank GetBank(long bankId)
        {
            return DataAccess.QueryFirst<Bank>("SELECT * FROM \"Bank\" WHERE \"Id\" = @bankId", new { bankId });
        }
    }
}
