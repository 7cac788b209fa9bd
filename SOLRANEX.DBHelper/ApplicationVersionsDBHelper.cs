using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ApplicationVersionsDBHelper
    {
        public static List<ApplicationVersion> GetAllApplicationVersionsByBank(long bankId)
        {
            return DataAccess.Query<ApplicationVersion>("SELECT * FROM \"ApplicationVersion\" WHERE \"BankId\" = @bankId ORDER BY \"Id\"", new { bankId });
        }

        public static ApplicationVersion GetApplicationVersion(int id)
        {
            return DataAccess.QueryFirst<ApplicationVersion>("SELECT * FROM \"ApplicationVersion\" WHERE \"Id\" = @id", new { id });
        }
    }
}
